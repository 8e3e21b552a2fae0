/*
 * Scene-level tests for weapons, damage areas and click widgets. Each test clears the scene,
 * builds its objects by hand, drives frames with Steps and scripted Input, then checks health,
 * velocity, label text or whether objects are gone. Target makes the usual victim, or a shooter
 * that must be spared: a tagged object with a box collider and a Killable. Its health is not set,
 * so it keeps Killable's default; the Firewall test shows that default is 10. The Scene collection
 * stops these tests from running at the same time as others in it, because Scene, Input and Time
 * are static state they all share.
 */
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class WeaponTests
{
    /// <summary>
    /// Runs n frames one after another; every time span in these tests is a count of Scene.Step
    /// frames.
    /// </summary>
    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    static GameObject Target(string tag, Vector3 position)
    {
        GameObject target = new GameObject("target");
        target.tag = tag;
        target.transform.position = position;
        target.AddComponent<BoxCollider>();
        // An empty array rather than null is given as the death spawn list.
        target.AddComponent<Killable>().deathSpawnList = new GameObject[0];
        return target;
    }

    [Fact]
    public void LaunchedProjectileKillsTheKillableItHits()
    {
        Scene.Clear();
        GameObject bullet = Scene.Prefab("bullet");
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<SphereCollider>().radius = 0.2f;
        bullet.AddComponent<Projectile>();
        GameObject shooter = new GameObject("shooter");
        shooter.AddComponent<BoxCollider>();
        GameObject barrel = new GameObject("barrel");
        // The launcher sits on a child, so the Fire broadcast sent to the shooter reaches it
        // through the transform hierarchy.
        barrel.transform.parent = shooter.transform;
        ProjectileLauncher launcher = barrel.AddComponent<ProjectileLauncher>();
        launcher.projectile = bullet;
        GameObject target = Target("Team2", new Vector3(0, 0, 5));
        Steps(1);

        // DontRequireReceiver: no error is logged if nothing in the hierarchy has a Fire method.
        shooter.BroadcastMessage("Fire", SendMessageOptions.DontRequireReceiver);
        Steps(60);
        // The test relies on a destroyed GameObject comparing equal to null; that is how the kill
        // is seen.
        Assert.True(target == null);
        // No Projectile remains, so the bullet was removed after its hit as well.
        Assert.Empty(Object.FindObjectsOfType(typeof(Projectile)));
    }

    [Fact]
    public void ControllerDrivenProjectileSkipsItsShooterAndHitsOnce()
    {
        Scene.Clear();
        // The shooter is itself a Team1 Killable at the origin, where the shot also starts, so the
        // shot overlaps it from the first move.
        Killable shooter = Target("Team1", Vector3.zero).GetComponent<Killable>();
        Killable target = Target("Team2", new Vector3(0, 0, 5)).GetComponent<Killable>();
        shooter.health = shooter.maxHealth = target.health = target.maxHealth = 30;
        GameObject shot = new GameObject("shot");
        shot.AddComponent<CharacterController>().radius = 0.2f;
        RigidbodyLite lite = shot.AddComponent<RigidbodyLite>();
        lite.velocity = new Vector3(0, 0, 10);
        lite.moving = true;
        // myMaster names the shooter, the one overlapped body that must take no damage.
        shot.AddComponent<Projectile>().myMaster = shooter.gameObject;
        Steps(60);
        Assert.Equal(30, shooter.health);
        // Health goes from 30 to 20 and no lower: a single 10-point hit, even though the shot
        // keeps moving for many more frames.
        Assert.Equal(20, target.health);
        Assert.True(shot == null);
    }

    /// <summary>
    /// A 0.2-radius sphere with a Rigidbody already moving along +z, with T added last; the new()
    /// constraint matches AddComponent&lt;T&gt;.
    /// </summary>
    static T Shot<T>(Vector3 from) where T : MonoBehaviour, new()
    {
        GameObject shot = new GameObject("shot");
        shot.transform.position = from;
        shot.AddComponent<SphereCollider>().radius = 0.2f;
        shot.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        return shot.AddComponent<T>();
    }

    [Fact]
    public void LaserBoltAndGrenadeHitsTakeTheirDamageOffAKillable()
    {
        Scene.Clear();
        Killable hurt = Target("Team2", new Vector3(0, 0, 5)).GetComponent<Killable>();
        GameObject killed = Target("Team2", new Vector3(10, 0, 5));
        // The bolt starts 5 units short of the first target along z; 4 damage from the default 10
        // leaves the 6 checked below.
        Shot<LaserBolt>(Vector3.zero).damage = 4f;
        // The grenade flies at the second target, at x = 10, and carries an explosion prefab; that
        // target must be destroyed.
        Shot<Grenade>(new Vector3(10, 0, 0)).explosion = Scene.Prefab("bang");
        Steps(60);
        Assert.Equal(6, hurt.health);
        Assert.True(killed == null);
        Assert.Empty(Object.FindObjectsOfType(typeof(LaserBolt)));
    }

    [Fact]
    public void SlingShotLaunchesAlongThePullAndCountsTheShot()
    {
        Scene.Clear();
        LevelBuilderTests.Camera();
        GameObject stone = new GameObject("stone");
        stone.AddComponent<SphereCollider>().radius = 1f;
        SlingShot sling = stone.AddComponent<SlingShot>();
        // Empty sound and threshold arrays rather than null.
        sling.driveSounds = new AudioSource[0];
        sling.driveThresholds = new float[0];
        // Press at (400, 300) and drag to (370, 260), a pull of 30 px left and 40 px down, then
        // release on the third frame.
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.Press(KeyCode.Mouse0);
        Steps(1);
        Input.mousePosition = new Vector3(370, 260, 0);
        Steps(1);
        Input.Release(KeyCode.Mouse0);
        Steps(1);

        Vector3 v = stone.GetComponent<Rigidbody>().velocity;
        // The stone goes opposite to the pull: +x for the leftward drag, +z for the downward one,
        // and none in y.
        Assert.True(v.x > 0 && v.z > 0 && v.y == 0, v.ToString());
        // The ratio follows the pull: 40 / 30 ≈ 1.333, checked to 3 decimal places.
        Assert.Equal(40f / 30f, v.z / v.x, 3);
        // The one shot fired leaves 4 shots.
        Assert.Equal(4, sling.GetShotsLeft());
    }

    [Fact]
    public void ClickOnTheScoreButtonAddsAPoint()
    {
        Scene.Clear();
        LevelBuilderTests.Camera();
        ScoreScript score = new GameObject("score").AddComponent<ScoreScript>();
        score.gameObject.AddComponent<TextMesh>();
        score.label = "Clicks";
        GameObject button = new GameObject("button");
        button.AddComponent<BoxCollider>();
        button.AddComponent<ScoreClick>().myScore = score;
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.Press(KeyCode.Mouse0);
        Steps(1);
        Input.Release(KeyCode.Mouse0);
        Steps(1);
        // The label comes first, then the count: "Clicks" and 1 after one click.
        Assert.Equal("Clicks 1", score.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void FirewallDamagesOtherTeamsOncePerInterval()
    {
        Scene.Clear();
        GameObject wall = new GameObject("wall");
        wall.AddComponent<BoxCollider>().isTrigger = true;
        // A 10 x 2 x 10 trigger box around the origin that reaches x and z from -5 to 5, so all
        // three targets at x = ±2 and z up to 3 are inside it.
        wall.GetComponent<BoxCollider>().size = new Vector3(10, 2, 10);
        wall.AddComponent<Rigidbody>();
        Firewall firewall = wall.AddComponent<Firewall>();
        firewall.teamList = new[] { "team1" };
        Killable mine = Target("Team1", new Vector3(-2, 0, 0)).GetComponent<Killable>();
        Killable theirs = Target("Team2", new Vector3(2, 0, 0)).GetComponent<Killable>();
        Killable alsoTheirs = Target("Team2", new Vector3(2, 0, 3)).GetComponent<Killable>();
        Steps(150);
        // The Team1 target keeps its default 10, so its team is spared.
        Assert.Equal(10, mine.health);
        // 10 to 8 within the first 150 frames and 8 to 6 within the next 100: a 2-point hit per
        // interval to each target of another team.
        Assert.Equal(8, theirs.health);
        Assert.Equal(8, alsoTheirs.health);
        Steps(100);
        Assert.Equal(6, theirs.health);
        Assert.Equal(6, alsoTheirs.health);
    }

    [Fact]
    public void StasisFieldStopsTeam2UnitsAndReleasesThemAtTheEnd()
    {
        Scene.Clear();
        GameObject field = new GameObject("field");
        field.AddComponent<MeshRenderer>();
        field.AddComponent<BoxCollider>().size = new Vector3(10, 2, 10);
        StasisField stasis = field.AddComponent<StasisField>();
        stasis.MaxTime = 3f;
        Host.Commander("EnemyCommander", "Team2", "Team1");
        RTSUnit unit = Host.Unit("Enemy", "Team2", 1f, 0f);
        Steps(1);
        Input.Press(KeyCode.K);
        // K is held for two frames to trigger the field.
        Steps(2);
        Input.Release(KeyCode.K);
        // While held in stasis, the Team2 unit's agent speed and attack range are both 0.
        Assert.Equal(0f, unit.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(0f, unit.maxAttackRange);
        Steps(30);
        // Thirty frames later both values are back to the unit's own 12 and 20.
        Assert.Equal(12f, unit.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(20f, unit.maxAttackRange);
    }

    [Fact]
    public void GravGunPushesTheBodyItPointsAtOnFire1()
    {
        Scene.Clear();
        GameObject gun = new GameObject("gun");
        gun.AddComponent<GravGun>();
        GameObject crate = new GameObject("crate");
        crate.transform.position = new Vector3(0, 0, 10);
        crate.AddComponent<BoxCollider>();
        Rigidbody body = crate.AddComponent<Rigidbody>();
        Steps(1);
        // PressButton lasts until Input.EndFrame, so GetButtonDown sees Fire1 only during the next
        // frame.
        Input.PressButton("Fire1");
        Steps(1);
        // The crate sits 10 units along +z from the gun, and the push moves it along z only.
        Assert.True(body.velocity.z > 0 && body.velocity.x == 0);
    }
}
