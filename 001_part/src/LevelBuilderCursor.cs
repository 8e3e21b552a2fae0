/*
 * Level editor cursor that follows the mouse over terrain, shows a grid-snapped preview through
 * snapGraphic, spawns the selected object on one key and deletes the hit object on the other.
 * Clicking a Tile marked inMenu selects its tileTypeNumber from TileMaster's tileTypes as the next
 * spawn object, and Start copies the grid spacing from the scene's TileMaster.
 */
using UnityEngine;

public class LevelBuilderCursor : MonoBehaviour 
{
    public LayerMask terrainMask = 1 << 9;
    public LayerMask inWorldGuiMask = 1 << 10;
    public float raycastLength = 250f;

    public float baseOffset = 1f;

    public GameObject snapGraphic;
    public GameObject spawnObject;

    public KeyCode actionAKey = KeyCode.Mouse0;
    public KeyCode actionBKey = KeyCode.Mouse1;

    public TileMaster tileMaster;

    /// <summary>
    /// Grid spacing per axis; zSnap is never taken from TileMaster and stays 3.
    /// </summary>
    int xSnap = 3;
    int ySnap = 3;
    int zSnap = 3;

    Vector3 noWhere = new Vector3(-600, -600, -600);

    bool placeObjectMode = false;

    // Use this for initialization
    void Start()
    {
        tileMaster = (TileMaster)FindObjectOfType(typeof(TileMaster));

        if(tileMaster != null)
        {
            xSnap = tileMaster.xSnap;
            ySnap = tileMaster.ySnap;
        }
    }

    // Update is called once per frame
    void Update () 
    {
        CheckInput();
	}

    void  CheckInput()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit terrainHit, inWorldGuiHit;

        // Placement is off unless terrain is hit; a menu tile or any in-world GUI hit turns it
        // back off and parks the cursor at noWhere.
        placeObjectMode = false;

        if (Physics.Raycast(ray, out terrainHit, raycastLength, terrainMask.value))
        {
            Tile tile = terrainHit.collider.gameObject.GetComponent<Tile>();


            placeObjectMode = true;

            
            if(tile != null && tile.inMenu == true)
            {
                transform.position = noWhere;
                SetSpawnObject(tile);
                placeObjectMode = false;
            }
        }

        if (Physics.Raycast(ray, out inWorldGuiHit, raycastLength, inWorldGuiMask.value))
        {
            placeObjectMode = false;

            transform.position = noWhere;
        }

        if (placeObjectMode == true)
        {
            transform.position = terrainHit.point;

            // Lifts the cursor baseOffset above the hit, and PlaceObject snaps from this raised
            // position.
            transform.Translate(0, baseOffset, 0);

            PlaceObject(terrainHit);

            DeleteObject(terrainHit);
        }
    }

    void PlaceObject(RaycastHit hit)
    {
        Vector3 hitTerrainValue = hit.point;

        // xSnap and ySnap apply to world x and z, zSnap to height; with all snaps 3, a cursor at
        // (7.4, 1.2, 4.6) gives indices 2, 2 and 0 and snapVal (6, 0, 6).
        int xIndex = (int)Mathf.Round((transform.position.x) / xSnap);
        int yIndex = (int)Mathf.Round((transform.position.z) / ySnap);
        int zIndex = (int)Mathf.Round((transform.position.y) / zSnap);

        Vector3 snapVal = new Vector3(xIndex * xSnap, zIndex * zSnap, yIndex * ySnap);

        if (snapGraphic != null)
        {
            // The ray starts 10 units above the snapped point so the downward cast finds the
            // terrain height there; this correction runs only when snapGraphic is set.
            Ray downRay = new Ray(snapVal - new Vector3(0, -10, 0), Vector3.down);

            RaycastHit downRayHit;

            if (Physics.Raycast(downRay, out downRayHit, raycastLength, terrainMask.value))
            {
                snapVal.y = downRayHit.point.y;
            }

            snapGraphic.transform.position = snapVal;
        }

        if (Input.GetKeyDown(actionAKey))
        {
            if (spawnObject != null)
            {
                // Spawns at the raw hit point; only objects with a Tile component move onto the
                // snapped point, raised by the tile's own baseOffset.
                GameObject placedObject = (GameObject)GameObject.Instantiate(spawnObject, hitTerrainValue, transform.rotation);

                Tile tile = placedObject.GetComponent<Tile>();

                if (tile != null)
                {
                    Debug.Log("(" + xIndex * xSnap + ";" + yIndex * ySnap + ")");
                    snapVal += new Vector3(0, tile.baseOffset, 0);
                    placedObject.transform.position = snapVal;
                }
            }
        }
    }

    void DeleteObject(RaycastHit hit)
    {
        if(Input.GetKeyDown(actionBKey))
        {
            Debug.Log("DELETE KEY!");

            if (hit.collider != null)
            {
                // Objects whose name contains bigbase, in any letter case, are never deleted.
                if (!hit.collider.gameObject.name.ToLower().Contains("bigbase"))
                {
                    Destroy(hit.collider.gameObject);
                }
            }
        }
    }

    void SetSpawnObject(Tile tile)
    {
        if(Input.GetKeyDown(actionAKey))
        {
            SetSpawnObject(tile.tileTypeNumber);
        }
    }

    /// <summary>
    /// tileType indexes tileTypes directly; without a TileMaster the spawn object is left
    /// unchanged.
    /// </summary>
    void SetSpawnObject(int tileType)
    {
        if(tileMaster != null)
        {
            spawnObject = tileMaster.tileTypes[tileType];
        }
    }
}
