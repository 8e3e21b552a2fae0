// The start: does the host's part that Unity does for the scripts. It builds a small RTS skirmish from the
// project's own components, runs the stand-in's frame loop and feeds Input from the command line.
//   dotnet run --project Host -- [frames] [event ...]
//   event: mouse@F=x,y (mouse at screen pixel x,y from frame F), down@F=Key, up@F=Key (a KeyCode name)
// With no events it box-selects the player's units (LeftControl), then drags Mouse0 over the ground
// to plant a move beacon for each; they walk there and fight the enemies that come in range.
// Mouse1 on an enemy orders the units near it to attack it.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the skirmish scene out of GameObjects and then steps it one frame at a time. Before each
/// step it applies the scripted events due on that frame, so the scripts read that frame's Input.
/// BuildScene, Commander and Unit are public and the tests call them too, so the layers, tags and
/// child layout are set in this one place. Report prints each unit's position and health every
/// hundredth frame and on the last frame. After the loop, the AnalyticsMaster found in the scene
/// writes its summary, and the line count of each log is printed.
/// </summary>
public static class Host
{
    /// <summary>
    /// These are layer numbers; the masks made from them in BuildScene are single bits of the form
    /// 1 &lt;&lt; layer, so GroundLayer 8 gives 256. Layer 2 is Unity's built-in Ignore Raycast
    /// layer, and Child puts every unit part on it.
    /// </summary>
    const int GroundLayer = 8, UnitLayer = 9, BeaconLayer = 10, IgnoreRaycast = 2;
    /// <summary>
    /// Feed reads each token as kind@frame=value, so mouse@8=380,285 sets the mouse to (380, 285)
    /// on frame 8. The sequence holds LeftControl while the mouse moves from (200,230) to
    /// (260,370), then holds Mouse0 while the mouse moves from (380,285) to (380,315).
    /// </summary>
    public const string DefaultEvents = "mouse@2=200,230 down@3=LeftControl mouse@4=260,370 up@5=LeftControl " +
        "mouse@8=380,285 down@9=Mouse0 mouse@10=380,300 mouse@11=380,315 up@12=Mouse0";

    static void Main(string[] args)
    {
        // The frame count defaults to 600, and a first argument that is not a number makes
        // int.Parse throw. Because the events are taken from the second argument on, custom events
        // always need a frame count in front of them.
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        string[] events = args.Length > 1 ? args[1..] : DefaultEvents.Split(' ');
        BuildScene();
        // Frames count from 1 to match the frame numbers in the events, so an event set for frame
        // 0 never fires.
        for (int frame = 1; frame <= frames; frame++)
        {
            // Every event is offered on every frame and Feed drops those not due, so several
            // events on one frame take effect in argument order, all before that frame's step.
            foreach (string e in events) Feed(e, frame);
            Scene.Step();
            // Report runs after the step, so it shows the state that frame produced.
            if (frame % 100 == 0 || frame == frames) Report(frame);
        }
        // This is the AnalyticsMaster added in BuildScene; WriteSummary must run before the
        // summary log's lines are counted below.
        AnalyticsMaster analytics = (AnalyticsMaster)UnityEngine.Object.FindObjectOfType(typeof(AnalyticsMaster));
        analytics.WriteSummary();
        // Only line counts are printed. Each path is logDirectory, then "//", then the log name,
        // the same form the tests use.
        foreach (string log in new[] { analytics.damageLog, analytics.actionsLog, analytics.rawInputLog, analytics.summaryLog })
            Console.WriteLine("log " + analytics.logDirectory + "/" + log + ": " +
                System.IO.File.ReadAllLines(analytics.logDirectory + "//" + log).Length + " lines");
    }

    public static void Feed(string e, int frame)
    {
        // Splitting on both '@' and '=' gives three parts, so "down@3=LeftControl" becomes down, 3
        // and LeftControl. A token missing either sign leaves fewer parts, and the indexing below
        // throws.
        string[] parts = e.Split('@', '=');
        // An event not due on this frame returns here, before its value is parsed.
        if (int.Parse(parts[1]) != frame) return;
        if (parts[0] == "mouse")
        {
            string[] xy = parts[2].Split(',');
            // The mouse position stays as set until the next mouse event; z is 0 because only x
            // and y are screen pixels.
            Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
        }
        else if (parts[0] == "down") Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), parts[2]));
        else if (parts[0] == "up") Input.Release((KeyCode)Enum.Parse(typeof(KeyCode), parts[2]));
    }

    public static void BuildScene()
    {
        // The camera sits 60 units up and is pitched 90 degrees to look straight down, so screen x
        // and y follow world x and z. The MainCamera tag is what makes Camera.main return this
        // camera.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 60f, 0f);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        // The ground is a box 200 by 200 and 1 unit thick, centred at y -0.5, so its top face is
        // at y 0 and unit centres sit 0.5 above it.
        GameObject ground = new GameObject("Ground");
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);

        new GameObject("Analytics").AddComponent<AnalyticsMaster>();
        // Each commander is given its own unit tag and the other team's tag as its enemy. Only the
        // player's commander is handed to the cursor.
        RTSUnitCommander player = Commander("PlayerCommander", "Team1", "Team2");
        Commander("EnemyCommander", "Team2", "Team1");
        // Player units stand at x -20 with z -2, 0 and 2; enemies stand at x 12 with z -1 and 1,
        // 32 units away along x.
        for (int i = 0; i < 3; i++) Unit("Player" + i, "Team1", -20f, -2f + 2f * i);
        for (int i = 0; i < 2; i++) Unit("Enemy" + i, "Team2", 12f, -1f + 2f * i);

        // The cursor gets this template beacon for move orders. Its trigger sphere on BeaconLayer
        // is what commandBeaconMask selects, and countdownSwitch is set through the
        // RTSCommandBeacon found once RTSMoveCommandBeacon is added.
        GameObject beacon = Scene.Prefab("MoveCommandBeacon");
        beacon.layer = BeaconLayer;
        beacon.AddComponent<SphereCollider>().isTrigger = true;
        beacon.AddComponent<RTSMoveCommandBeacon>();
        beacon.GetComponent<RTSCommandBeacon>().countdownSwitch = true;

        GameObject attack = Scene.Prefab("AttackTargetCommandBeacon");
        attack.AddComponent<RTSAttackTargetCommandBeacon>();

        GameObject cursorObject = new GameObject("RTSCursor");
        cursorObject.AddComponent<MeshRenderer>();
        RTSCursor cursor = cursorObject.AddComponent<RTSCursor>();
        cursor.commander = player;
        cursor.moveCommandBeacon = beacon;
        cursor.attackTargetCommandBeacon = attack;
        // Each mask holds a single layer bit; layer 5 is Unity's built-in UI layer.
        cursor.terrainMask = 1 << GroundLayer;
        cursor.unitMask = 1 << UnitLayer;
        cursor.inWorldGuiMask = 1 << 5;
        cursor.commandBeaconMask = 1 << BeaconLayer;
    }

    /// <summary>
    /// Returns the commander so a caller can hand it to a cursor, spawner, beacon or HUD. allyTags
    /// is set to an empty array, not left unset.
    /// </summary>
    public static RTSUnitCommander Commander(string name, string unitTag, string enemyTag)
    {
        RTSUnitCommander commander = new GameObject(name).AddComponent<RTSUnitCommander>();
        commander.unitTag = unitTag;
        commander.enemyTags = new[] { enemyTag };
        commander.allyTags = new string[0];
        return commander;
    }

    /// <summary>
    /// Builds the unit root on UnitLayer at height 0.5, then its targeting sphere and gun children,
    /// and returns the RTSUnit.
    /// </summary>
    public static RTSUnit Unit(string name, string team, float x, float z)
    {
        GameObject go = new GameObject(name);
        go.tag = team;
        go.layer = UnitLayer;
        go.transform.position = new Vector3(x, 0.5f, z);
        RTSUnit unit = go.AddComponent<RTSUnit>();
        unit.targetPriorityList = new string[0];
        // Killable is fetched straight after RTSUnit is added, so it is present by then. Its empty
        // deathSpawnList means nothing is spawned when the unit dies.
        go.GetComponent<Killable>().deathSpawnList = new GameObject[0];
        go.AddComponent<AnalyticsClient>();

        SphereCollider range = Child(go, "TargetingSphere").AddComponent<SphereCollider>();
        range.isTrigger = true;
        // The radius is copied from maxAttackRange once, when the unit is built, so changing the
        // range later leaves the trigger at its old size.
        range.radius = unit.maxAttackRange;
        range.gameObject.AddComponent<RTSTargetingSphere>();

        // The gun is a child at the unit's origin, and the beam and flash are the gun's own
        // children. The unit's weapon field points at the gun object, not at the RTSGun.
        GameObject gun = Child(go, "Gun");
        RTSGun rtsGun = gun.AddComponent<RTSGun>();
        rtsGun.laserBeam = Child(gun, "LaserBeam");
        rtsGun.laserBeam.AddComponent<LineRenderer>();
        rtsGun.muzzleFlash = Child(gun, "MuzzleFlash");
        unit.weapon = gun;
        return unit;
    }

    /// <summary>
    /// Every child sits at its parent's origin on layer 2.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.layer = IgnoreRaycast;
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    static void Report(int frame)
    {
        Console.WriteLine("frame " + frame + ", time " + Time.time.ToString("0.00") + "s:");
        foreach (RTSUnit unit in UnityEngine.Object.FindObjectsOfType(typeof(RTSUnit)))
            Console.WriteLine("  " + unit.name + " " + unit.tag + " at " + unit.transform.position +
                " health " + unit.GetComponent<Killable>().health +
                (unit.attackTarget != null ? " attacking " + unit.attackTarget.name : ""));
        int beacons = UnityEngine.Object.FindObjectsOfType(typeof(RTSMoveCommandBeacon)).Length;
        Console.WriteLine("  move beacons: " + beacons);
    }
}
