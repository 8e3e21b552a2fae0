/*
 * Tests the hero cursor, the older hero cursor, DotACursor switching between cursors, the HUD's
 * retreat-health slider, and camera panning and zoom. Most tests build the full skirmish and aim
 * by projecting a world point to the screen through Camera.main, so with the camera looking
 * straight down a click lands on the ground at that x and z. Click holds a key for one step and
 * releases it for the next, so both the press and the release are seen.
 */
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class HeroCameraTests
{
    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    static void Click(KeyCode key, Vector3 screen)
    {
        Input.mousePosition = screen;
        Input.Press(key);
        Scene.Step();
        Input.Release(key);
        Scene.Step();
    }

    /// <summary>
    /// Adds a hero at (0,-10) and a HeroCursor anchored on it, using the same layers as the
    /// skirmish: ground 8, units 9, UI 5 and beacons 10. Two steps let everything start before the
    /// test acts.
    /// </summary>
    static RTSUnit HeroScene(out HeroCursor cursor)
    {
        Scene.Clear();
        Host.BuildScene();
        RTSUnit hero = Host.Unit("Hero", "Team1", 0f, -10f);
        GameObject go = new GameObject("HeroCursor");
        go.AddComponent<MeshRenderer>();
        cursor = go.AddComponent<HeroCursor>();
        cursor.heroData.anchor = hero.transform;
        cursor.unitDetection.terrainMask = 1 << 8;
        cursor.unitDetection.unitMask = 1 << 9;
        cursor.unitDetection.inWorldGuiMask = 1 << 5;
        cursor.unitDetection.commandBeaconMask = 1 << 10;
        Steps(2);
        return hero;
    }

    [Fact]
    public void ClickOnTheGroundSendsTheHeroThere()
    {
        HeroCursor cursor;
        RTSUnit hero = HeroScene(out cursor);
        Vector3 target = new Vector3(-10f, 0f, -15f);
        // The target (-10,0,-15) is 10 units left of the hero and 5 units further down. After 250
        // steps the hero must be within 0.5 of it at unit height 0.5.
        Click(KeyCode.Mouse0, Camera.main.WorldToScreenPoint(target));
        Steps(250);
        Assert.True(Vector3.Distance(new Vector3(target.x, 0.5f, target.z), hero.transform.position) < 0.5f, hero.transform.position.ToString());
    }

    [Fact]
    public void HoldingTheCommandKeyOnAnEnemyMakesItTheHerosTarget()
    {
        HeroCursor cursor;
        RTSUnit hero = HeroScene(out cursor);
        RTSUnit enemy = System.Array.Find((RTSUnit[])Object.FindObjectsOfType(typeof(RTSUnit)), u => u.name == "Enemy0");
        Input.mousePosition = Camera.main.WorldToScreenPoint(enemy.transform.position);
        // Mouse0 is held over Enemy0 for two steps instead of being clicked, and that must make
        // Enemy0 the hero's attack target.
        Input.Press(KeyCode.Mouse0);
        Steps(2);
        Input.Release(KeyCode.Mouse0);
        Assert.Same(enemy, hero.attackTarget);
    }

    [Fact]
    public void OldHeroCursorFollowsTheHeldMouseOverTheGround()
    {
        Scene.Clear();
        Host.BuildScene();
        HeroCursor_old cursor = new GameObject("OldCursor").AddComponent<HeroCursor_old>();
        cursor.actionObjA = cursor.actionObjB = cursor.actionObjC = new GameObject[0];
        cursor.terrainMask = 1 << 8;
        cursor.inWorldGuiMask = 1 << 5;
        Vector3 target = new Vector3(12f, 0f, 7f);
        // With Mouse0 held over (12,0,7), the old cursor must move onto that ground point, within
        // 0.1.
        Input.mousePosition = Camera.main.WorldToScreenPoint(target);
        Input.Press(KeyCode.Mouse0);
        Steps(2);
        Input.Release(KeyCode.Mouse0);
        Assert.True(Vector3.Distance(target, cursor.transform.position) < 0.1f, cursor.transform.position.ToString());
    }

    [Fact]
    public void BoxSelectionStaysWithTheMinionCommanderAndTheActionKeysKeepTheirOwnSwitches()
    {
        HeroCursor cursor;
        HeroScene(out cursor);
        RTSCursor minions = (RTSCursor)Object.FindObjectOfType(typeof(RTSCursor));
        // The RTSCursor is switched off so that only the hero cursor handles the drag, and its
        // selection must reach minionCommander.
        minions.active = false;
        cursor.heroData.minionCommander = minions.commander;
        // Dragging from (-25,-5) to (-15,5) encloses the three player units at x -20 with z from
        // -2 to 2.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(-25f, 0f, -5f));
        Input.Press(KeyCode.Mouse0);
        Steps(1);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(-15f, 0f, 5f));
        Steps(1);
        Input.Release(KeyCode.Mouse0);
        Steps(3);
        Assert.Equal(3, minions.commander.selectedUnits.Count);

        GameObject beacon = Scene.Prefab("beacon");
        beacon.AddComponent<RTSCommandBeacon>();
        cursor.inputParameters.actionObjB = new[] { beacon };
        // ChangeActionMode(1, 0) must switch on only the second of the three action switches.
        cursor.ChangeActionMode(1, 0);
        Assert.Equal(new[] { false, true, false }, cursor.inputParameters.actionSwitches);
    }

    static HeroCursor_old OldCursor(GameObject skill)
    {
        Scene.Clear();
        Host.BuildScene();
        HeroCursor_old cursor = new GameObject("OldCursor").AddComponent<HeroCursor_old>();
        // Only action slot A holds an object, the skill; slots B and C stay empty.
        cursor.actionObjA = new[] { skill };
        cursor.actionObjB = cursor.actionObjC = new GameObject[0];
        cursor.anchor = Host.Unit("Hero", "Team1", 0f, -10f).transform;
        cursor.terrainMask = 1 << 8;
        cursor.inWorldGuiMask = 1 << 5;
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(12f, 0f, 7f));
        Steps(1);
        return cursor;
    }

    [Fact]
    public void OldHeroCursorCastsASelectedSkillOnSelectAndOncePerPressAsItsAnchor()
    {
        GameObject skill = Scene.Prefab("Bolt");
        skill.AddComponent<RTSUnitSkill>().castOnSelect = true;
        skill.GetComponent<RTSUnitSkill>().continuousCast = false;
        HeroCursor_old cursor = OldCursor(skill);
        // Selecting action A by message name must log no exception.
        Assert.DoesNotContain("Exception", SmallBehaviourTests.ErrorsIn(() => cursor.SendMessage("ChangeActionModeA", 0)));
        Input.Press(KeyCode.Mouse0);
        // Holding Mouse0 for six steps must give two casts in all, one from selecting and one for
        // the press, not one per frame. Each cast names the hero as caster, and the prefab itself
        // keeps none.
        Steps(6);
        Input.Release(KeyCode.Mouse0);
        RTSUnitSkill[] cast = (RTSUnitSkill[])Object.FindObjectsOfType(typeof(RTSUnitSkill));
        Assert.Equal(2, cast.Length);
        Assert.All(cast, s => Assert.Same(cursor.anchor.gameObject, s.caster));
        Assert.Null(skill.GetComponent<RTSUnitSkill>().caster);
    }

    [Fact]
    public void OldHeroCursorKeepsItsDefaultCursorThroughKeyReleases()
    {
        HeroCursor_old cursor = OldCursor(Scene.Prefab("Empty"));
        cursor.defaultCursor = new GameObject("default");
        cursor.cursor = new GameObject("skill cursor");
        // After two full clicks, cursor must still be the default cursor object, and that object
        // must still exist.
        Click(KeyCode.Mouse0, Input.mousePosition);
        Click(KeyCode.Mouse0, Input.mousePosition);
        Assert.False(cursor.defaultCursor == null);
        Assert.Same(cursor.defaultCursor, cursor.cursor);
    }

    [Fact]
    public void DotACursorSwitchesBetweenHeroAndMinionCursors()
    {
        HeroCursor hero;
        HeroScene(out hero);
        RTSCursor minions = (RTSCursor)Object.FindObjectOfType(typeof(RTSCursor));
        DotACursor dota = new GameObject("DotACursor").AddComponent<DotACursor>();
        dota.heroCursor = hero;
        dota.minionCursor = minions;
        // Holding LeftShift hands control to the minion cursor. Q toggles wasdMode, after which
        // the minion cursor stays active with Shift released.
        dota.minionCommandKey = KeyCode.LeftShift;
        dota.wasdModeToggleKey = KeyCode.Q;
        Steps(1);
        Assert.True(hero.active);
        Assert.False(minions.active);
        Input.Press(KeyCode.LeftShift);
        Steps(1);
        Assert.False(hero.active);
        Assert.True(minions.active);
        Input.Release(KeyCode.LeftShift);
        Input.Press(KeyCode.Q);
        Steps(1);
        Input.Release(KeyCode.Q);
        Assert.True(dota.wasdMode);
        Assert.False(hero.active);
        Assert.True(minions.active);
        // With heroCursor null, a step must log no error that names DotACursor.
        dota.heroCursor = null;
        Assert.DoesNotContain("DotACursor", SmallBehaviourTests.ErrorsIn(() => Steps(1)));
    }

    [Fact]
    public void HudSliderSetsTheArmysRetreatHealth()
    {
        Scene.Clear();
        Host.BuildScene();
        RTSPlayerHUD hud = new GameObject("hud").AddComponent<RTSPlayerHUD>();
        hud.commander = ((RTSCursor)Object.FindObjectOfType(typeof(RTSCursor))).commander;
        hud.txtMinCombatHealth = hud.gameObject.AddComponent<TextMesh>();
        // A value of 3.6 must show as "3" and set minCombatHealth to 3 on every unit in the army,
        // so the value is cut to a whole number.
        hud.minCombatHealth = 3.6f;
        Steps(2);
        Assert.Equal("3", hud.txtMinCombatHealth.text);
        Assert.All(hud.commander.myArmy, u => Assert.Equal(3, u.minCombatHealth));
    }

    /// <summary>
    /// The rig holds a base at height 50 with a Rigidbody, and a camera 10 units behind the base;
    /// the camera transform is returned through cam.
    /// </summary>
    static RTSCameraController CameraRig(out Transform cam)
    {
        Scene.Clear();
        RTSCameraController rig = new GameObject("rig").AddComponent<RTSCameraController>();
        GameObject camBase = new GameObject("base");
        camBase.transform.parent = rig.transform;
        camBase.transform.position = new Vector3(0, 50, 0);
        camBase.AddComponent<Rigidbody>();
        GameObject camera = new GameObject("camera");
        camera.transform.parent = camBase.transform;
        camera.transform.position = new Vector3(0, 50, -10);
        rig.camera = camera;
        rig.camBase = camBase;
        rig.camFocus = new GameObject("focus").transform;
        cam = camera.transform;
        return rig;
    }

    [Fact]
    public void CameraRigPansWithKeysAndScreenEdgeAndKeepsItsHeightBounds()
    {
        Transform cam;
        RTSCameraController rig = CameraRig(out cam);
        rig.mouseEdgeScroll = true;
        // With the mouse at y 598, edge scroll on and D held for 50 steps, the rig must move 6 in
        // x and 6 in z.
        Input.mousePosition = new Vector3(400, 598, 0);
        Input.Press(KeyCode.D);
        Steps(50);
        Input.Release(KeyCode.D);
        Assert.Equal(6f, rig.transform.position.x, 2);
        Assert.Equal(6f, rig.transform.position.z, 2);

        // After the camera is lifted to 150, one step must bring it to 0.15 below camHeightMax.
        cam.position = new Vector3(cam.position.x, 150, cam.position.z);
        Steps(1);
        Assert.Equal(rig.camHeightMax - 0.15f, cam.position.y, 2);
    }

    [Fact]
    public void WASDPanUnderATiltedCameraPansAlongItsHeading()
    {
        Scene.Clear();
        // With a pitch of 35 and a yaw of 30, holding W for 50 steps moves 3 units along the
        // heading: 3 times sin 30 is 1.5 in x and 3 times cos 30 is 2.598 in z.
        LevelBuilderTests.Camera().transform.rotation = Quaternion.Euler(35, 30, 0);
        WASDPan pan = new GameObject("pan").AddComponent<WASDPan>();
        Steps(1);
        Input.Press(KeyCode.W);
        Steps(50);
        Input.Release(KeyCode.W);
        Assert.True(Vector3.Distance(new Vector3(1.5f, 0, 2.598f), pan.transform.position) < 0.01f, pan.transform.position.ToString());
    }

    [Fact]
    public void ScrollWheelPushesTheCameraBaseDown()
    {
        Transform cam;
        RTSCameraController rig = CameraRig(out cam);
        // A scroll axis of 1 held for 20 steps must lower the camera below its starting height of
        // 50.
        Input.SetAxis("Mouse ScrollWheel", 1f);
        Steps(20);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Assert.True(cam.position.y < 50f);
    }
}
