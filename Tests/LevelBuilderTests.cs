/*
 * Tests the tile level builder. L saves placed tiles to saveFile and K loads them back. The cursor
 * picks a tile from a TileBar, places it snapped to whole units and removes it with Mouse1. A name
 * that names no file loads an empty level. FieldGenerator rings a Barrier-tagged box with its
 * eight pieces. Tiles with inMenu set are not counted as placed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class LevelBuilderTests
{
    [Fact]
    public void SaveKeyWritesPlacedTilesAndLoadKeyRebuildsThem()
    {
        Scene.Clear();
        string dir = Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid());
        GameObject prefab = Scene.Prefab("wall");
        prefab.AddComponent<Tile>().tileTypeNumber = 0;
        TileMaster master = new GameObject("master").AddComponent<TileMaster>();
        master.tileTypes = new[] { prefab };
        master.saveDirectory = dir;
        master.saveFile = "one.lvl";
        GameObject placed = (GameObject)Object.Instantiate(prefab, new Vector3(3, 0, -6), Quaternion.identity);
        Scene.Step();

        Input.Press(KeyCode.L);
        Scene.Step();
        Input.Release(KeyCode.L);
        // Each tile is saved as its type number and x, y, z, so the wall at (3,0,-6) is written as
        // ttn:0;x:3;y:0;z:-6.
        Assert.Equal("ttn:0;x:3;y:0;z:-6", File.ReadAllText(Path.Combine(dir, "one.lvl")).Trim());

        // The placed copy is destroyed before loading, so the single tile found after K must come
        // from the file.
        Object.Destroy(placed);
        Input.Press(KeyCode.K);
        Scene.Step();
        Input.Release(KeyCode.K);
        Scene.Step();
        Tile[] tiles = ((Tile[])Object.FindObjectsOfType(typeof(Tile))).Where(t => !t.inMenu).ToArray();
        Assert.Single(tiles);
        Assert.Equal(new Vector3(3, 0, -6), tiles[0].transform.position);
    }

    internal static GameObject Camera()
    {
        GameObject cam = new GameObject("cam");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 60, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        return cam;
    }

    static void Click(KeyCode key, Vector3 world)
    {
        Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(world);
        Input.Press(key);
        Scene.Step();
        Input.Release(key);
        Scene.Step();
    }

    static Tile[] Placed() { return ((Tile[])Object.FindObjectsOfType(typeof(Tile))).Where(t => !t.inMenu).ToArray(); }

    [Fact]
    public void CursorPicksATileFromTheBarPlacesItSnappedAndRemovesIt()
    {
        Scene.Clear();
        Camera();
        GameObject ground = new GameObject("ground");
        ground.layer = 8;
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        GameObject wall = Scene.Prefab("wall");
        wall.layer = 8;
        wall.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        wall.AddComponent<Tile>();
        TileMaster master = new GameObject("master").AddComponent<TileMaster>();
        master.tileTypes = new[] { wall };
        master.saveDirectory = Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid());
        new GameObject("bar").AddComponent<TileBar>().transform.position = new Vector3(20, 0, 20);
        LevelBuilderCursor cursor = new GameObject("cursor").AddComponent<LevelBuilderCursor>();
        cursor.terrainMask = 1 << 8;
        cursor.inWorldGuiMask = 1 << 5;
        Scene.Step();

        // The first click at (18,0,20) picks the wall from the bar at (20,0,20). The second click
        // at (6.4,-8.2) places it at (6,0,-9), each coordinate rounded down.
        Click(KeyCode.Mouse0, new Vector3(18, 0, 20));
        Click(KeyCode.Mouse0, new Vector3(6.4f, 0, -8.2f));
        Assert.Single(Placed());
        Assert.Equal(new Vector3(6, 0, -9), Placed()[0].transform.position);

        // Mouse1 on the placed tile removes it.
        Click(KeyCode.Mouse1, new Vector3(6, 0, -9));
        Assert.Empty(Placed());

        // With the ground destroyed, a click hits no terrain and must place nothing.
        Object.Destroy(ground);
        Scene.Step();
        Click(KeyCode.Mouse0, new Vector3(6, 0, -9));
        Assert.Empty(Placed());
    }

    [Theory]
    [InlineData("none.lvl")]
    [InlineData("")]
    public void NameFromTheTextFieldThatNamesNoFileLoadsAnEmptyLevel(string name)
    {
        Scene.Clear();
        GameObject prefab = Scene.Prefab("wall");
        prefab.AddComponent<Tile>();
        TileMaster master = new GameObject("master").AddComponent<TileMaster>();
        master.tileTypes = new[] { prefab };
        master.saveDirectory = Path.Combine(Path.GetTempPath(), "levels-" + System.Guid.NewGuid());
        master.userSaveFile = new GameObject("field").AddComponent<TextEdit3D>();
        // The file name is taken from the text field. A name that matches no file and an empty
        // name both end with saveFile set to that name and no placed tiles.
        master.userSaveFile.GetComponent<TextMesh>().text = name;
        // This tile at the origin must be gone after loading, so loading clears the level even
        // when it finds nothing to read.
        Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Scene.Step();

        Input.Press(KeyCode.K);
        Scene.Step();
        Input.Release(KeyCode.K);
        Scene.Step();
        Assert.Equal(name, master.saveFile);
        Assert.Empty(Placed());
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void FieldGeneratorSurroundsABarrierWithTheMatchingPieces(int gridCenter)
    {
        Scene.Clear();
        GameObject barrier = new GameObject("barrier");
        barrier.tag = "Barrier";
        barrier.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        FieldGenerator field = new GameObject("field").AddComponent<FieldGenerator>();
        field.gridWidth = field.gridHeight = 10;
        // The flood fill starts at (-40,-40), outside the barrier, which is 10 by 10.
        field.floodFillX = field.floodFillY = -40;
        // Grid centres 0 and 1 must both give the same eight pieces.
        field.gridCenterX = field.gridCenterY = gridCenter;
        foreach (string piece in new[] { "Up", "Down", "Left", "Right", "UpConvex", "DownConvex", "LeftConvex", "RightConvex" })
            typeof(FieldGenerator).GetField("field" + piece).SetValue(field, Scene.Prefab(piece));
        Scene.Step();

        // Each child is listed as its prefab name without (Clone) followed by its position, in
        // sorted order. The edge pieces sit 10 units out from the centre: Down at +z, Up at -z,
        // Left at +x and Right at -x. The convex pieces sit on the four corners.
        var pieces = field.transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "") + t.position).OrderBy(n => n);
        Assert.Equal(new[] {
            "Down(0.0, 0.0, 10.0)", "DownConvex(10.0, 0.0, 10.0)", "Left(10.0, 0.0, 0.0)", "LeftConvex(10.0, 0.0, -10.0)",
            "Right(-10.0, 0.0, 0.0)", "RightConvex(-10.0, 0.0, 10.0)", "Up(0.0, 0.0, -10.0)", "UpConvex(-10.0, 0.0, -10.0)" }, pieces);
    }
}
