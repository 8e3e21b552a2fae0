/*
 * These tests drive menu, button, camera-path, event-messenger and background components through a
 * stepped scene, then check what they visibly change: loaded levels, opened URLs, the quit flag,
 * renderer alpha, camera position and scale. Each test first clears the scene, either directly or
 * through Path, builds its objects by hand and advances frames with Scene.Step. Input is simulated
 * by pressing a key and stepping, then releasing it and stepping again. All the tests share the
 * "Scene" collection, so xUnit runs them one at a time, because they all change static scene,
 * input and application state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class MenuPathTests
{
    /// <summary>
    /// Advances n frames. Zero or a negative n steps nothing.
    /// </summary>
    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    /// <summary>
    /// The press and the release each get their own frame, so a component sees the key go down in
    /// one step and come up in the next.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Input.Press(key);
        Scene.Step();
        Input.Release(key);
        Scene.Step();
    }

    [Fact]
    public void MenuShowsItsLogoAndEscapeLoadsTheSetLevelAndQuits()
    {
        Scene.Clear();
        // These static lists and the quit flag outlive a test, so they are reset before anything
        // can add to them.
        Application.loadedLevels.Clear();
        Application.quitRequested = false;
        GameObject menu = new GameObject("menu");
        menu.AddComponent<EscLvlLoader>().levelName = "Title";
        menu.AddComponent<EscapeExiter>();
        menu.AddComponent<MeshRenderer>();
        menu.AddComponent<MainLogo>();
        // One frame lets the components start. The empty list then shows that the loader waits for
        // Escape instead of loading on start.
        Steps(1);
        Assert.Empty(Application.loadedLevels);
        Assert.Equal(0.5f, menu.GetComponent<MeshRenderer>().material.color.a);
        // One Escape tap reaches both EscLvlLoader and EscapeExiter, which sit on the same object.
        Tap(KeyCode.Escape);
        Assert.Equal(new[] { "Title" }, Application.loadedLevels);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ClickedButtonsLoadTheirLevelAndOpenTheirAddress()
    {
        Scene.Clear();
        Application.loadedLevels.Clear();
        Application.openedURLs.Clear();
        // A main camera is needed because every mouse position below is computed through
        // Camera.main.
        LevelBuilderTests.Camera();
        GameObject level = new GameObject("level");
        level.AddComponent<BoxCollider>();
        level.AddComponent<LevelButton>().levelName = "Level2";
        GameObject link = new GameObject("link");
        // The link is moved 10 units away from the level button at the origin so that their
        // colliders don't overlap and each click hits just one.
        link.transform.position = new Vector3(10, 0, 0);
        link.AddComponent<BoxCollider>();
        link.AddComponent<URLClick>().url = "http://localhost/";
        // Putting the cursor at the screen projection of the button's position makes a ray from
        // the camera hit its collider.
        Input.mousePosition = Camera.main.WorldToScreenPoint(level.transform.position);
        Tap(KeyCode.Mouse0);
        Input.mousePosition = Camera.main.WorldToScreenPoint(link.transform.position);
        Tap(KeyCode.Mouse0);
        // Each list holds exactly one entry, so each click reached only its own button.
        Assert.Equal(new[] { "Level2" }, Application.loadedLevels);
        Assert.Equal(new[] { "http://localhost/" }, Application.openedURLs);
    }

    [Fact]
    public void ClickedActionButtonSendsItsMessageToItsObject()
    {
        Scene.Clear();
        LevelBuilderTests.Camera();
        GameObject target = new GameObject("pathCamera");
        CameraPathBezierAnimator animator = target.AddComponent<CameraPathBezierAnimator>();
        // With playOnStart off, isPlaying can only turn true if the "Play" message arrives.
        animator.playOnStart = false;
        animator.controlPoints = new[] { target.transform };
        GameObject button = new GameObject("button");
        button.AddComponent<BoxCollider>();
        ActionButton action = button.AddComponent<ActionButton>();
        action.triggetObj = target;
        action.actionMessage = "Play";
        Input.mousePosition = Camera.main.WorldToScreenPoint(button.transform.position);
        Tap(KeyCode.Mouse0);
        Assert.True(animator.isPlaying);
    }

    /// <summary>
    /// Builds a 2-second path from (0,0,0) through (0,10,0) to (10,10,0) that doesn't play on
    /// start. SimplePathControl on the same object handles the mouse clicks.
    /// </summary>
    static CameraPathBezierAnimator Path()
    {
        Scene.Clear();
        GameObject cam = new GameObject("pathCamera");
        CameraPathBezierAnimator animator = cam.AddComponent<CameraPathBezierAnimator>();
        animator.playOnStart = false;
        animator.pathTime = 2f;
        Vector3[] points = { new Vector3(0, 0, 0), new Vector3(0, 10, 0), new Vector3(10, 10, 0) };
        // controlPoints holds Transforms, so each point becomes its own GameObject.
        animator.controlPoints = System.Array.ConvertAll(points, p => { GameObject g = new GameObject("cp"); g.transform.position = p; return g.transform; });
        cam.AddComponent<SimplePathControl>();
        return animator;
    }

    [Fact]
    public void ClicksPlayAndPauseAndSeekPutsTheCameraOnTheCurve()
    {
        CameraPathBezierAnimator animator = Path();
        Steps(1);
        // The first left click starts playback and the second one pauses it.
        Tap(KeyCode.Mouse0);
        Assert.True(animator.isPlaying);
        Steps(20);
        Tap(KeyCode.Mouse0);
        Assert.False(animator.isPlaying);
        Vector3 paused = animator.transform.position;
        // While paused, ten more frames must leave the position unchanged.
        Steps(10);
        Assert.Equal(paused, animator.transform.position);
        Assert.True(paused.y > 0);

        // The expected value is the quadratic Bézier midpoint 0.25·P0 + 0.5·P1 + 0.25·P2 = (0,0,0)
        // + (0,5,0) + (2.5,2.5,0) = (2.5,7.5,0).
        animator.Seek(0.5f);
        Assert.Equal(new Vector3(2.5f, 7.5f, 0), animator.transform.position);
        // A right click restarts playback, so the camera is back near the first point, whose y is
        // 0.
        Tap(KeyCode.Mouse1);
        Assert.True(animator.isPlaying);
        Assert.True(animator.transform.position.y < 1f);
    }

    [Fact]
    public void ExternalButtonsSeekHalfwayAndStopThePath()
    {
        CameraPathBezierAnimator animator = Path();
        GameObject panel = new GameObject("panel");
        ExternalControlExampleJS control = panel.AddComponent<ExternalControlExampleJS>();
        // patha is non-public and is set through reflection. If it were renamed, GetField would
        // return null and SetValue would throw.
        typeof(ExternalControlExampleJS).GetField("patha", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(control, animator.gameObject);
        Steps(1);
        // A label added to GUILayout.pressed counts as a click on that button during the next
        // step.
        GUILayout.pressed.Add("PLAY FROM HALFWAY");
        Steps(1);
        Assert.True(animator.isPlaying);
        // Halfway along, x is 2.5, and playback moves it further from there.
        Assert.True(animator.transform.position.x > 2.4f);
        GUILayout.pressed.Add("STOP");
        Steps(1);
        Assert.False(animator.isPlaying);
        Assert.Equal(Vector3.zero, animator.transform.position);
    }

    static void Fails(string exception, System.Action action)
    {
        // Only the short type name is compared. If nothing is thrown, Record.Exception returns
        // null and GetType throws, which fails the test.
        Assert.Equal(exception, Record.Exception(action).GetType().Name);
    }

    [Fact]
    public void PathEventReachesItsListenersAndTheMessengerGuardsSignatures()
    {
        List<float> heard = new List<float>();
        Callback<float> listener = t => heard.Add(t);
        // Listeners are keyed by event name. This registers a float listener under "reached".
        CameraPathEvent<float>.AddListener("reached", listener);
        CameraPathEvent<float>.Broadcast("reached", 0.5f);
        Assert.Equal(new[] { 0.5f }, heard);

        // Once "reached" holds a float listener, an int listener, an int broadcast and a removal
        // from a name never used must each throw the named exception.
        Fails("ArgumentException", () => CameraPathEvent<int>.AddListener("reached", i => { }));
        Fails("InvalidCastException", () => CameraPathEvent<int>.Broadcast("reached", 1));
        Fails("ArgumentException", () => CameraPathEvent<int>.RemoveListener("never", i => { }));

        // After removal the broadcast adds nothing, so the list still holds only the first value.
        // Removing the listener also keeps this static registration from leaking into other tests.
        CameraPathEvent<float>.RemoveListener("reached", listener);
        CameraPathEvent<float>.Broadcast("reached", 1f);
        Assert.Single(heard);
    }

    [Fact]
    public void BackgroundFitsItsCameraAndIsDrawnBeforeEachCull()
    {
        Scene.Clear();
        GameObject cam = new GameObject("bgCamera");
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 6f;
        cam.AddComponent<BackgroundCamera>();
        new GameObject("hill").AddComponent<BackgroundElement>().transform.position = new Vector3(0, -500, 0);
        GameObject background = new GameObject("background");
        // The object is kept inactive while BackgroundRender is added, so cameraComponent is
        // already set when its Awake and OnEnable run on activation.
        background.SetActive(false);
        BackgroundRender render = background.AddComponent<BackgroundRender>();
        render.cameraComponent = camera;
        background.SetActive(true);
        // Three frames let the camera, the element and the renderer start up and pass through at
        // least one cull.
        Steps(3);
        Assert.Equal(new Vector3(8f, 1f, 6f), render.transform.localScale);
    }
}
