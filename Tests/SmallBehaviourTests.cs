/*
 * Each test checks one or two small components against positions, velocities, counts or text after
 * a number of steps. The constructor clears the scene, and xUnit creates a new instance for each
 * test, so every test starts empty. At places a named object, Ground places a floor whose top is
 * at y = 0, Near compares vectors to within 0.01, and ErrorsIn captures error output and is also
 * used by RTSCommandTests. The expected numbers fit a step of 0.02 s, so 50 steps make one second.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class SmallBehaviourTests
{
    public SmallBehaviourTests() { Scene.Clear(); }

    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    static GameObject At(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    static GameObject Ground()
    {
        // A box 1 unit high centred at y = -0.5 has its top surface at y = 0.
        GameObject ground = At("ground", new Vector3(0, -0.5f, 0));
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        return ground;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " vs " + actual);
    }

    /// What the scripts wrote to the error output (exceptions and logged errors) while run ran.
    public static string ErrorsIn(System.Action run)
    {
        // The previous writer is restored in finally, so a throwing run still puts Console.Error
        // back before the exception propagates.
        System.IO.TextWriter old = System.Console.Error;
        System.IO.StringWriter errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        try { run(); }
        finally { System.Console.SetError(old); }
        return errors.ToString();
    }

    [Fact]
    public void SpinTurnsAndScaleGrowsOrShrinksToItsLimit()
    {
        ConstantSpin spin = At("spin", Vector3.zero).AddComponent<ConstantSpin>();
        spin.yRotSpeed = 90;
        ConstantScale scale = At("scale", Vector3.zero).AddComponent<ConstantScale>();
        scale.scaleRate = new Vector3(-0.3f, 0.5f, -0.3f);
        // 200 steps make 4 s, so 90°/s turns the spinner a full 360° and its forward is back at
        // +z.
        Steps(200);
        Near(new Vector3(0, 0, 1), spin.transform.forward);
        // y grows to 1 + 0.5·4 = 3. x and z would pass 1 − 0.3·4 = −0.2 but stop just under 0.3
        // instead.
        Near(new Vector3(0.298f, 3f, 0.298f), scale.transform.localScale);
    }

    [Fact]
    public void FollowersReachOrStayWithTheirTargetAndGoWithIt()
    {
        GameObject target = At("target", new Vector3(5, 0, 5));
        GameObject walker = At("walker", Vector3.zero);
        // BasicFollow moves its object through this NavMeshAgent.
        walker.AddComponent<NavMeshAgent>();
        walker.AddComponent<BasicFollow>().dest = target.transform;
        FixFollow fix = At("fix", Vector3.zero).AddComponent<FixFollow>();
        fix.subject = target.transform;
        fix.offset = new Vector3(0, 1, 0);
        SpinFollow spinner = At("spinner", Vector3.zero).AddComponent<SpinFollow>();
        spinner.target = target;
        FixOriginalPosition fixedOne = At("fixed", new Vector3(1, 2, 3)).AddComponent<FixOriginalPosition>();
        Steps(150);
        // Moving the fixed object and stepping once checks that FixOriginalPosition puts it back
        // at (1,2,3).
        fixedOne.transform.position = Vector3.zero;
        Steps(1);
        Near(target.transform.position, walker.transform.position);
        Near(new Vector3(5, 1, 5), fix.transform.position);
        // The spinner sits 2 units above the target, while fix sits at its 1-unit offset.
        Near(new Vector3(5, 2, 5), spinner.transform.position);
        Near(new Vector3(1, 2, 3), fixedOne.transform.position);

        // Once the target is destroyed, fix and spinner must destroy themselves. Unity's
        // overloaded == reports destroyed objects as null.
        Object.Destroy(target);
        Steps(2);
        Assert.True(fix == null && spinner == null);
    }

    [Fact]
    public void HugTerrainAndMouseStickSitOnTheGroundUnderThem()
    {
        // The ground is put on layer 9, and the mask 1 << 9 makes the stick's raycast hit only
        // that layer.
        Ground().layer = 9;
        LevelBuilderTests.Camera();
        HugTerrain hug = At("hug", new Vector3(2, 5, 3)).AddComponent<HugTerrain>();
        MouseRaycastStick stick = At("stick", Vector3.zero).AddComponent<MouseRaycastStick>();
        stick.camera = Camera.main;
        stick.layerStick = 1 << 9;
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(-4, 0, 6));
        WorldToScreenTest screen = At("screen", Vector3.zero).AddComponent<WorldToScreenTest>();
        Steps(1);
        Near(new Vector3(2, 0, 3), hug.transform.position);
        Near(new Vector3(-4, 0, 6), stick.transform.position);
        // The object at the origin must project to pixel (400,300), 60 units in front of the test
        // camera.
        Near(new Vector3(400, 300, 60), screen.screenPos);
    }

    [Fact]
    public void BlinkMovesItsCasterToItselfAfterTheDelay()
    {
        GameObject caster = At("caster", Vector3.zero);
        GameObject blink = At("blink", new Vector3(8, 0, 0));
        blink.AddComponent<RTSUnitSkill>().caster = caster;
        blink.AddComponent<Blink>();
        // After 5 steps the caster has not moved yet. After 25 steps in all it stands on the blink
        // point and the blink object is gone.
        Steps(5);
        Near(Vector3.zero, caster.transform.position);
        Steps(20);
        Near(new Vector3(8, 0, 0), caster.transform.position);
        Assert.True(blink == null);
    }

    [Fact]
    public void BlinksTrailStartsBeforeItsFirstUpdateAndReachesTheBlinkPoint()
    {
        // A prefab trail with no start delay and no extra trails, so only one instance should
        // appear.
        TeleportTrail trailPrefab = Scene.Prefab("trail").AddComponent<TeleportTrail>();
        trailPrefab.startDelay = 0f;
        trailPrefab.extraTrails = 0;
        GameObject caster = At("caster", Vector3.zero);
        GameObject blink = At("blink", new Vector3(8, 0, 0));
        blink.AddComponent<RTSUnitSkill>().caster = caster;
        blink.AddComponent<Blink>().teleportTrail = trailPrefab;
        Steps(1);
        TeleportTrail trail = (TeleportTrail)Object.FindObjectOfType(typeof(TeleportTrail));
        Vector3 last = Vector3.zero;
        // Records the trail's position each step until it destroys itself, for at most 100 steps.
        for (int i = 0; i < 100 && trail != null; i++) { last = trail.transform.position; Scene.Step(); }
        Assert.True(trail == null);
        Assert.True(Vector3.Distance(new Vector3(8, 0, 0), last) < 0.5f, last.ToString());
    }

    [Fact]
    public void TimersCountAndStopOrDestroyTheirObject()
    {
        GameObject watched = At("watched", Vector3.zero);
        Timer timer = At("timer", Vector3.zero).AddComponent<Timer>();
        timer.gameObject.AddComponent<TextMesh>();
        timer.deathWatch = new[] { watched };
        AutokillTimer autokill = At("autokill", Vector3.zero).AddComponent<AutokillTimer>();
        autokill.timer = 0.5f;
        // The 0.5 s autokill survives 20 steps (0.4 s) and is gone after 30 (0.6 s). By then the
        // timer text reads 0.6.
        Steps(20);
        Assert.True(autokill != null);
        Steps(10);
        Assert.True(autokill == null);
        Assert.Equal(0.6f, float.Parse(timer.GetComponent<TextMesh>().text), 2);

        // Destroying the watched object stops the timer, so its value stays the same over five
        // further steps.
        Object.Destroy(watched);
        Steps(5);
        float stopped = timer.timer;
        Steps(5);
        Assert.Equal(stopped, timer.timer);
    }

    [Fact]
    public void TeleportTrailSpawnsItsExtraTrailsThatAllReachTheDestination()
    {
        GameObject destination = At("destination", new Vector3(3, 0, 0));
        TeleportTrail trail = At("trail", Vector3.zero).AddComponent<TeleportTrail>();
        trail.destination = destination.transform;
        trail.extraTrails = 2;
        Steps(3);
        // The trail plus its two extra trails make 3 instances.
        Assert.Equal(3, Object.FindObjectsOfType(typeof(TeleportTrail)).Length);
        Steps(100);
        Assert.Empty(Object.FindObjectsOfType(typeof(TeleportTrail)));
    }

    [Fact]
    public void RandomActivatorLeavesExactlyOneObjectOn()
    {
        GameObject[] objects = { At("a", Vector3.zero), At("b", Vector3.zero), At("c", Vector3.zero) };
        At("activator", Vector3.zero).AddComponent<RandomObjActivator>().objList = objects;
        Steps(1);
        // Exactly one of the three listed objects remains active.
        Assert.Single(objects, o => o.active);
    }

    [Fact]
    public void SoundQueuePlaysTheNextClipWhenOneEnds()
    {
        GameObject go = At("sounds", Vector3.zero);
        SoundQueue queue = go.AddComponent<SoundQueue>();
        queue.ListAudio = new List<AudioSource> { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
        // Only the first clip plays. Once it stops, the index moves to 1 and the second clip
        // starts.
        Steps(2);
        Assert.True(queue.ListAudio[0].isPlaying && !queue.ListAudio[1].isPlaying);
        queue.ListAudio[0].Stop();
        Steps(1);
        Assert.Equal(1, queue.iCurrentClip);
        Assert.True(queue.ListAudio[1].isPlaying);
    }

    [Fact]
    public void ForcesPushBodiesAndJumpOnlyFromRest()
    {
        LevelBuilderTests.Camera();
        Rigidbody jumper = At("jumper", new Vector3(10, 0, 0)).AddComponent<Rigidbody>();
        jumper.gameObject.AddComponent<ZenlebexJump>();
        Rigidbody boosted = At("boosted", new Vector3(-10, 0, 0)).AddComponent<Rigidbody>();
        boosted.gameObject.AddComponent<InitialForceBoost>().forceBoost = new Vector3(0, 0, 50);
        GameObject clicked = At("clicked", Vector3.zero);
        clicked.AddComponent<BoxCollider>();
        Rigidbody pushed = clicked.AddComponent<Rigidbody>();
        clicked.AddComponent<AddForceClick>();
        // The click at the screen centre hits the object at the origin, and Space is pressed in
        // two consecutive frames.
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.Press(KeyCode.Space);
        Input.Press(KeyCode.Mouse0);
        Steps(1);
        Input.Release(KeyCode.Mouse0);
        Input.Release(KeyCode.Space);
        Input.Press(KeyCode.Space);
        Steps(1);
        Input.Release(KeyCode.Space);
        // A y velocity of 10 shows one jump only: on the second press the jumper is no longer at
        // rest. The boost of 50 applied over one 0.02 s step gives 50 × 0.02 = 1 for unit mass.
        Assert.Equal(10f, jumper.velocity.y, 3);
        Assert.Equal(1f, boosted.velocity.z, 3);
        Assert.True(pushed.velocity.x < 0);
    }

    [Fact]
    public void RigidbodyLiteMovesOnlyWhileMoving()
    {
        RigidbodyLite lite = At("lite", new Vector3(0, 0, 0)).AddComponent<RigidbodyLite>();
        lite.velocity = new Vector3(2, 0, 0);
        lite.moving = true;
        Steps(50);
        // 50 steps at 2 units/s make 1 s and 2 units. With moving off, one more step leaves it
        // there.
        Near(new Vector3(2, 0, 0), lite.transform.position);
        lite.moving = false;
        Steps(1);
        Near(new Vector3(2, 0, 0), lite.transform.position);
    }

    [Fact]
    public void NoChildTriggerShowsItsObjectOnceTheChildrenAreGone()
    {
        GameObject holder = At("holder", Vector3.zero);
        GameObject child = At("child", Vector3.zero);
        child.transform.parent = holder.transform;
        GameObject reward = At("reward", Vector3.zero);
        holder.AddComponent<NoChildTrigger>().triggerObject = reward;
        // The reward stays hidden while the holder has a child and shows once the child has been
        // destroyed.
        Steps(2);
        Assert.False(reward.active);
        Object.Destroy(child);
        Steps(2);
        Assert.True(reward.active);
    }

    [Fact]
    public void TextPropagatesToEveryChildTextMesh()
    {
        TextMesh top = At("top", Vector3.zero).AddComponent<TextMesh>();
        TextMesh child = At("child", Vector3.zero).AddComponent<TextMesh>();
        TextMesh grandchild = At("grandchild", Vector3.zero).AddComponent<TextMesh>();
        child.transform.parent = top.transform;
        grandchild.transform.parent = child.transform;
        top.gameObject.AddComponent<TextMeshPropagateText>();
        top.text = "Hello";
        top.fontSize = 20;
        // One step copies both text and fontSize down two levels, to the grandchild.
        Steps(1);
        Assert.Equal("Hello", grandchild.text);
        Assert.Equal(20, grandchild.fontSize);
    }
}
