/*
 * Each test clears the scene, creates both commanders, places units by hand, steps frames and then
 * checks healing, skill casting, spawning, summoning or following. Frame counts are set long
 * enough for the timers involved to run out. One test raises Time.deltaTime to 0.1 and then puts
 * back 0.02.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class HealingSkillSpawnTests
{
    /// <summary>
    /// Creates the Team2 commander and then the Team1 commander, and returns the Team1 one for the
    /// tests that wire it into beacons, spawners and attractors.
    /// </summary>
    static RTSUnitCommander Team1()
    {
        Scene.Clear();
        Host.Commander("EnemyCommander", "Team2", "Team1");
        return Host.Commander("PlayerCommander", "Team1", "Team2");
    }

    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    static RTSUnit[] Units() { return (RTSUnit[])Object.FindObjectsOfType(typeof(RTSUnit)); }

    [Fact]
    public void HealerRaisesAHurtAllyToItsMaximumAndNoFurther()
    {
        Team1();
        RTSUnit healer = Host.Unit("Healer", "Team1", 0f, 0f);
        healer.gameObject.AddComponent<RTSHealer>();
        // A negative gun damage turns the healer's shots into healing.
        healer.GetComponentInChildren<RTSGun>().damage = -1;
        Killable hurt = Host.Unit("Hurt", "Team1", 8f, 0f).GetComponent<Killable>();
        // Health starts at 6. It must have risen after 200 steps and must equal maxHealth after
        // 600 in all, so healing stops at the maximum.
        hurt.health = 6;
        Steps(200);
        Assert.True(hurt.health > 6);
        Steps(400);
        Assert.Equal(hurt.maxHealth, hurt.health);
    }

    [Fact]
    public void HealingAreaHealsOnlyItsTagsOncePerInterval()
    {
        Team1();
        Killable mine = Host.Unit("Mine", "Team1", -12f, 0f).GetComponent<Killable>();
        Killable theirs = Host.Unit("Theirs", "Team2", 12f, 0f).GetComponent<Killable>();
        Killable alsoMine = Host.Unit("AlsoMine", "Team1", -8f, 3f).GetComponent<Killable>();
        mine.health = theirs.health = alsoMine.health = 3;
        GameObject area = new GameObject("area");
        area.AddComponent<BoxCollider>().isTrigger = true;
        // The 40 by 10 by 10 trigger at the origin spans x from -20 to 20 and z from -5 to 5, so
        // the units at x -12, -8 and 12 are all inside it.
        area.GetComponent<BoxCollider>().size = new Vector3(40, 10, 10);
        RTSHealingArea healing = area.AddComponent<RTSHealingArea>();
        healing.healableTags = new[] { "Team1" };
        // Both Team1 units go from 3 to 5 in 60 steps, while the Team2 unit inside the same box
        // keeps 3 because its tag is not in healableTags.
        healing.healingInterval = 1f;
        healing.healingClock = 0f;
        Steps(60);
        Assert.Equal(5, mine.health);
        Assert.Equal(5, alsoMine.health);
        Assert.Equal(3, theirs.health);
    }

    [Fact]
    public void HealingCubeHealsTheTeamOnceHoweverManyEnterIt()
    {
        // Only in this test does the player commander list its own tag as an ally.
        Team1().allyTags = new[] { "Team1" };
        Killable a = Host.Unit("A", "Team1", 0f, -1f).GetComponent<Killable>();
        Killable b = Host.Unit("B", "Team1", 0f, 1f).GetComponent<Killable>();
        a.health = b.health = 1;
        a.maxHealth = b.maxHealth = 100;
        GameObject cube = new GameObject("cube");
        cube.AddComponent<BoxCollider>().isTrigger = true;
        // Both units stand inside the 6 by 4 by 6 cube. Their summed health rises from 2 to 32 and
        // the cube is destroyed, so two units entering still give only one heal for the team.
        cube.GetComponent<BoxCollider>().size = new Vector3(6, 4, 6);
        cube.AddComponent<HealingCube>();
        Steps(60);
        Assert.Equal(32, a.health + b.health);
        Assert.True(cube == null);
    }

    [Fact]
    public void SkillBeaconMakesTheNearestCasterCastAtItWithinManaAndCooldown()
    {
        RTSUnitCommander commander = Team1();
        GameObject skill = Scene.Prefab("Blast");
        // A cooldown of 100 seconds allows only one cast during this test, even with two beacons
        // placed.
        skill.AddComponent<RTSUnitSkill>().castingCost = 4;
        skill.GetComponent<RTSUnitSkill>().cooldown = 100f;
        RTSUnitSkillCaster caster = Host.Unit("Caster", "Team1", 0f, 0f).gameObject.AddComponent<RTSUnitSkillCaster>();
        caster.skills = new[] { skill };
        // Plain has no skill caster, so the cast can only come from Caster.
        Host.Unit("Plain", "Team1", 1f, 0f);
        GameObject beacon = Scene.Prefab("SkillBeacon");
        beacon.AddComponent<RTSUnitSkillBeacon>().skill = skill.GetComponent<RTSUnitSkill>();
        beacon.GetComponent<RTSCommandBeacon>().countdownSwitch = true;
        beacon.GetComponent<RTSCommandBeacon>().commander = commander;
        Steps(2);

        // Both beacons are placed in the same frame. The single cast must come from Caster and
        // land at the first beacon, (5,0,5).
        Object.Instantiate(beacon, new Vector3(5, 0, 5), Quaternion.identity);
        Object.Instantiate(beacon, new Vector3(-5, 0, 5), Quaternion.identity);
        Steps(30);
        RTSUnitSkill[] cast = ((RTSUnitSkill[])Object.FindObjectsOfType(typeof(RTSUnitSkill)));
        Assert.Single(cast);
        Assert.Same(caster.gameObject, cast[0].caster);
        Assert.Equal(new Vector3(5, 0, 5), cast[0].transform.position);
        Assert.True(caster.mana < 7f);
    }

    [Fact]
    public void SkillBeaconThatFindsNoCasterExpiresOnFrameTimeWithoutAnError()
    {
        RTSUnitCommander commander = Team1();
        GameObject skill = Scene.Prefab("Blast");
        skill.AddComponent<RTSUnitSkill>();
        Host.Unit("Plain", "Team1", 1f, 0f);
        Steps(2);
        // This beacon is built without a prefab, and no unit has a caster component, so the beacon
        // finds no one to cast.
        GameObject beacon = new GameObject("SkillBeacon");
        beacon.AddComponent<RTSUnitSkillBeacon>().skill = skill.GetComponent<RTSUnitSkill>();
        beacon.GetComponent<RTSCommandBeacon>().countdownSwitch = true;
        beacon.GetComponent<RTSCommandBeacon>().commander = commander;
        // At 0.1 seconds a frame, four steps must be enough for the beacon to expire. The finally
        // block puts back 0.02 so the tests that follow keep their timing.
        Time.deltaTime = 0.1f;
        // ErrorsIn returns what was logged as errors during the steps; an empty string means
        // nothing was logged.
        try { Assert.Equal("", SmallBehaviourTests.ErrorsIn(() => Steps(4))); }
        finally { Time.deltaTime = 0.02f; }
        Assert.True(beacon == null);
    }

    [Fact]
    public void FountainOnAStaticStoneHealsEachUnitInIt()
    {
        Team1();
        Killable unit = Host.Unit("Hurt", "Team1", -2f, 0f).GetComponent<Killable>();
        Killable other = Host.Unit("AlsoHurt", "Team1", 0f, 3f).GetComponent<Killable>();
        unit.health = other.health = 5;
        GameObject fountain = new GameObject("fountain");
        fountain.AddComponent<BoxCollider>().isTrigger = true;
        fountain.GetComponent<BoxCollider>().size = new Vector3(10, 4, 10);
        fountain.AddComponent<HealingFountain>();
        GameObject stone = new GameObject("stone");
        // The static stone collider at (2,0,0) sits inside the fountain's trigger; both units must
        // still go from 5 to 7.
        stone.transform.position = new Vector3(2, 0, 0);
        stone.AddComponent<BoxCollider>();
        Steps(140);
        Assert.Equal(7, unit.health);
        Assert.Equal(7, other.health);
    }

    [Fact]
    public void SpawnerMakesItsCountEachIntervalForItsTeam()
    {
        RTSUnitCommander commander = Team1();
        GameObject prefab = Scene.Prefab("Grunt");
        prefab.AddComponent<RTSUnit>();
        prefab.GetComponent<Killable>().deathSpawnList = new GameObject[0];
        RTSUnitSpawner spawner = new GameObject("spawner").AddComponent<RTSUnitSpawner>();
        spawner.spawnUnit = prefab.GetComponent<RTSUnit>();
        spawner.commander = commander;
        spawner.spawnUnitTag = "Team1";
        spawner.spawnCount = 2;
        // The first step spawns two units. Within the next 55 steps, at a 1 second interval, two
        // more appear, and each spawned unit carries the spawner's tag and commander.
        spawner.spawnInterval = 1f;
        Steps(1);
        Assert.Equal(2, Units().Length);
        Steps(55);
        Assert.Equal(4, Units().Length);
        Assert.All(Units(), u => { Assert.Equal("Team1", u.tag); Assert.Same(commander, u.commander); });
    }

    [Fact]
    public void SummonerPlantsABeaconForEachUnitThatTakesItThere()
    {
        RTSUnitCommander commander = Team1();
        Host.Unit("A", "Team1", -20f, 0f);
        Host.Unit("B", "Team1", -20f, 4f);
        GameObject beacon = Scene.Prefab("MoveCommandBeacon");
        beacon.AddComponent<SphereCollider>().isTrigger = true;
        beacon.AddComponent<MeshRenderer>();
        beacon.AddComponent<RTSMoveCommandBeacon>();
        beacon.GetComponent<RTSCommandBeacon>().countdownSwitch = true;
        RTSUnitSummoner summoner = new GameObject("summoner").AddComponent<RTSUnitSummoner>();
        summoner.transform.position = new Vector3(10f, 0.5f, 0f);
        summoner.moveCommandBeacon = beacon;
        summoner.commander = commander;
        // With an interval of 0 the beacons come at once. Within 600 steps, both units must get
        // from x -20 to within 3 of the summoner at x 10.
        summoner.spawnInterval = 0f;
        Steps(600);
        Assert.All(Units(), u => Assert.True(Vector3.Distance(u.transform.position, summoner.transform.position) < 3f, u.name + " at " + u.transform.position));
    }

    [Fact]
    public void AttractorKeyMakesTheArmyFollowItsUnit()
    {
        RTSUnitCommander commander = Team1();
        RTSUnit leader = Host.Unit("Leader", "Team2", 20f, 0f);
        leader.autoTarget = false;
        RTSUnitAttractor attractor = leader.gameObject.AddComponent<RTSUnitAttractor>();
        attractor.commander = commander;
        RTSUnit follower = Host.Unit("Follower", "Team1", -20f, 0f);
        follower.autoTarget = false;
        Steps(2);
        // Space held for one step triggers the attractor. The follower starts 40 away and must end
        // with followTarget set and under 20 from the leader.
        Input.Press(KeyCode.Space);
        Steps(1);
        Input.Release(KeyCode.Space);
        Steps(600);
        Assert.Same(leader, follower.followTarget);
        Assert.True(Vector3.Distance(follower.transform.position, leader.transform.position) < 20f);
    }
}
