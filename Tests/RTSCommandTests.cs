/*
 * These tests play RTS command input through the scene that Host.BuildScene builds, then check
 * where units end up, what they target, and how move beacons are filtered and ordered. Input is a
 * list of "kind@frame=value" strings that Run hands to Host.Feed on every frame. Team gathers
 * units by tag. The later tests build beacons and formation trays by hand with the Beacon and
 * HostSceneTray helpers.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class RTSCommandTests
{
    static RTSUnit[] Team(string tag)
    {
        // Keeps only units whose tag matches exactly, in the order FindObjectsOfType returns them.
        return ((RTSUnit[])Object.FindObjectsOfType(typeof(RTSUnit))).Where(u => u.tag == tag).ToArray();
    }

    /// <summary>
    /// Runs frames from..to inclusive. Every event string is fed on every frame together with the
    /// current frame number, and each string names its own frame after "@".
    /// </summary>
    static void Run(int from, int to, string[] events)
    {
        for (int frame = from; frame <= to; frame++)
        {
            foreach (string e in events) Host.Feed(e, frame);
            Scene.Step();
        }
    }

    [Fact]
    public void BoxSelectedUnitsWalkToTheDraggedMoveBeaconsAndFight()
    {
        Scene.Clear();
        Host.BuildScene();
        Run(1, 300, Host.DefaultEvents.Split(' '));

        // The target is the point 60 units along the ray through screen pixel (380,300). Every
        // Team1 unit must end within 2 units of it in x.
        Vector3 point = Camera.main.ScreenPointToRay(new Vector3(380, 300, 0)).GetPoint(60f);
        foreach (RTSUnit unit in Team("Team1"))
            Assert.True(Mathf.Abs(unit.transform.position.x - point.x) < 2f, unit.name + " at " + unit.transform.position);
        // No move beacon may remain after the units have used them.
        Assert.Empty(Object.FindObjectsOfType(typeof(RTSMoveCommandBeacon)));
        Assert.Contains(Team("Team2"), u => u.GetComponent<Killable>().health < 10);
    }

    [Fact]
    public void OnlyTheUnitsInTheBoxTakeTheMoveBeacons()
    {
        Scene.Clear();
        Host.BuildScene();
        // Moves the mouse to (210,290), holds LeftControl while it moves to (260,325), then drags
        // with the left button from (300,285) to (300,300).
        Run(1, 200, "mouse@2=210,290 down@3=LeftControl mouse@4=260,325 up@5=LeftControl mouse@8=300,285 down@9=Mouse0 mouse@10=300,300 up@12=Mouse0".Split(' '));

        RTSUnit[] team = Team("Team1");
        // Player0 stays exactly where it started, so the box did not take it in.
        Assert.Equal(new Vector3(-20f, 0.5f, -2f), team.Single(u => u.name == "Player0").transform.position);
        Assert.All(team.Where(u => u.name != "Player0"), u => Assert.True(Mathf.Abs(u.transform.position.x + 11.5f) < 1f, u.name + " at " + u.transform.position));
    }

    [Fact]
    public void RightClickOnAnEnemyMakesEveryUnitInRangeTargetIt()
    {
        Scene.Clear();
        Host.BuildScene();
        Run(1, 300, Host.DefaultEvents.Split(' '));
        RTSUnit enemy = Team("Team2")[1];
        Vector3 screen = Camera.main.WorldToScreenPoint(enemy.transform.position);
        // This precondition makes sure the later assertion shows a change, not a target the units
        // already had.
        Assert.Contains(Team("Team1"), u => u.attackTarget != enemy);

        // The screen coordinates are truncated to whole pixels because the event strings carry
        // integers.
        Run(301, 310, new[] { "mouse@301=" + (int)screen.x + "," + (int)screen.y, "down@302=Mouse1", "up@303=Mouse1" });
        Assert.All(Team("Team1"), u => Assert.Same(enemy, u.attackTarget));
    }

    [Fact]
    public void CommandKeyAfterTheSelectedUnitsDiedGivesNoError()
    {
        Scene.Clear();
        Host.BuildScene();
        Run(1, 60, Host.DefaultEvents.Split(' '));
        // Destroy takes effect at the end of a frame, and the Run that follows steps past that
        // point.
        foreach (RTSUnit unit in Team("Team1")) Object.Destroy(unit.gameObject);
        // Captures everything written to Console.Error while the click is played, and requires it
        // to contain no exception.
        string errors = SmallBehaviourTests.ErrorsIn(() => Run(61, 70, new[] { "mouse@61=300,300", "down@65=Mouse0", "up@67=Mouse0" }));
        Assert.DoesNotContain("Exception", errors);
    }

    static RTSMoveCommandBeacon Beacon(RTSUnitCommander commander, int plantCounter)
    {
        // This relies on AddComponent also leaving an RTSCommandBeacon on the object. Otherwise
        // the GetComponent calls below return null and throw.
        RTSMoveCommandBeacon beacon = new GameObject("beacon").AddComponent<RTSMoveCommandBeacon>();
        beacon.commander = commander;
        beacon.GetComponent<RTSCommandBeacon>().commander = commander;
        beacon.GetComponent<RTSCommandBeacon>().plantCounter = plantCounter;
        return beacon;
    }

    [Fact]
    public void BeaconsAreFilteredByTheirCommandersTagAndTheOldestOfATeamGoesFirst()
    {
        Scene.Clear();
        RTSUnitCommander mine = new GameObject("mine").AddComponent<RTSUnitCommander>();
        RTSUnitCommander theirs = new GameObject("theirs").AddComponent<RTSUnitCommander>();
        mine.unitTag = "Team1";
        theirs.unitTag = "Team2";
        // Both beacons belong to the Team1 commander, with plant counts 7 and 3. The Team2 beacon
        // and the one with no commander must be filtered out.
        RTSMoveCommandBeacon newer = Beacon(mine, 7), older = Beacon(mine, 3);
        Beacon(theirs, 1);
        Beacon(null, 0);

        RTSMoveCommandBeacon[] all = (RTSMoveCommandBeacon[])Object.FindObjectsOfType(typeof(RTSMoveCommandBeacon));
        ArrayList filtered = RTSUtilities.FilterMoveCommandBeaconsByTagArrayList("Team1", all);
        Assert.Equal(new object[] { newer, older }, filtered.ToArray());
        // findLowestPlantCount picks the Team1 beacon with the smallest count, 3, even though a
        // Team2 beacon has count 1.
        Assert.Same(older.gameObject, newer.GetComponent<RTSCommandBeacon>().findLowestPlantCount("Team1"));

        GameObject left = new GameObject("left"), right = new GameObject("right");
        left.transform.position = new Vector3(-3, 0, 0);
        right.transform.position = new Vector3(3, 0, 0);
        RTSUtilities utilities = new GameObject("utilities").AddComponent<RTSUtilities>();
        // Both objects are 3 units from the origin, so the test accepts either one.
        Assert.Contains(utilities.findFurthestGameObject(new ArrayList { left, right }), new[] { left, right });
    }

    /// A formation tray for the host scene's cursor and its commander.
    static RTSFormationTray HostSceneTray()
    {
        Scene.Clear();
        Host.BuildScene();
        RTSCursor cursor = (RTSCursor)Object.FindObjectOfType(typeof(RTSCursor));
        RTSFormationTray tray = new GameObject("tray").AddComponent<RTSFormationTray>();
        tray.cursor = cursor;
        tray.commander = cursor.commander;
        return tray;
    }

    [Fact]
    public void FormationTrayGivesEachSlotABeaconThatTakesAUnit()
    {
        RTSFormationTray tray = HostSceneTray();
        tray.transform.position = new Vector3(-20, 0, 10);
        // In spawn mode, pressing Space makes each child slot that has an RTSBeaconSpawner plant a
        // beacon that uses the cursor's move beacon.
        tray.moveCommandBeacon = tray.cursor.moveCommandBeacon;
        tray.spawnMode = true;
        tray.spawnKey = KeyCode.Space;
        // Two slots, at x = -3 and x = 3 relative to the tray.
        foreach (float x in new[] { -3f, 3f })
        {
            GameObject slot = new GameObject("slot");
            slot.transform.parent = tray.transform;
            slot.transform.localPosition = new Vector3(x, 0, 0);
            slot.AddComponent<RTSBeaconSpawner>();
        }
        Run(1, 60, new[] { "down@2=Space", "up@3=Space" });

        ArrayList beacons = tray.GetAttachedBeacons();
        // One beacon per slot, and each one must be the moveCommandBeacon of some Team1 unit.
        Assert.Equal(2, beacons.Count);
        foreach (GameObject beacon in beacons)
            Assert.Contains(Team("Team1"), u => u.moveCommandBeacon == beacon);
    }

    [Fact]
    public void SettingTheFormationPutsTheSlotsOnTheSquadsBeaconsPassingOtherSquads()
    {
        RTSFormationTray tray = HostSceneTray();
        GameObject slot = new GameObject("slot");
        slot.transform.parent = tray.transform;
        // Another commander's beacon, with the lower plant count 1, is created first. If ordering
        // ignored commanders, the slot would go to it.
        Beacon(((RTSUnitCommander[])Object.FindObjectsOfType(typeof(RTSUnitCommander))).First(c => c != tray.commander), 1);
        GameObject squad = new GameObject("squad");
        squad.transform.position = new Vector3(10, 0, 10);
        RTSMoveCommandBeacon mine = Beacon(tray.commander, 2);
        // The tray's own beacon, with count 2, sits at the origin of a squad placed at (10,0,10).
        mine.transform.parent = squad.transform;
        mine.transform.localPosition = Vector3.zero;
        Run(1, 3, new[] { "down@2=F", "up@3=F" });
        // After F is pressed, the slot must sit on the beacon of its own commander.
        Assert.Equal(new Vector3(10, 0, 10), slot.transform.position);
    }
}
