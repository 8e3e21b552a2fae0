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
        Assert.Equal("ttn:0;x:3;y:0;z:-6", File.ReadAllText(Path.Combine(dir, "one.lvl")).Trim());

        Object.Destroy(placed);
        Input.Press(KeyCode.K);
        Scene.Step();
        Input.Release(KeyCode.K);
        Scene.Step();
        Tile[] tiles = ((Tile[])Object.FindObjectsOfType(typeof(Tile))).Where(t => !t.inMenu).ToArray();
        Assert.Single(tiles);
        Assert.Equal(new Vector3(3, 0, -6), tiles[0].transform.position);
    }
}
