/*
 * On a key press, creates one move-command beacon at this object, links it to the commander and a
 * plant ID, and then keeps it on this object's position every frame. A new beacon needs two
 * things: the key has been released since the last spawn, and the previous beacon has been
 * destroyed.
 */
using UnityEngine;

public class RTSBeaconSpawner : MonoBehaviour {
    /// <summary>
    /// The numeric values are what the beacons receive, cast to int, as their searchMode.
    /// </summary>
    private enum SearchModes
    {
        Closest = 1,
        Furthest = 2,
        Waiting = 3
    }
	
	public GameObject moveCommandBeacon = null;
	public GameObject myBeacon;
	public RTSUnitCommander commander = null;
    public RTSCursor cursor = null;
    public bool spawnMode = true;
	public KeyCode spawnKey; 
	private bool spawnSwitch = true;
	
	// Plant ID counters for debugging
	private int plantCounter = 0;
	private Transform zalnetiaTransform;

	// Use this for initialization
	void Start () {
		zalnetiaTransform = transform;					// Cache own transform
	}
	
	// Update is called once per frame
	void Update () {
		// A destroyed Unity object compares equal to null, so following stops after the beacon
		// goes and SpawnBeacon may create another.
		if(myBeacon != null){
			myBeacon.transform.position = zalnetiaTransform.position;
		}

		CheckInput();
	}
	
	void CheckInput(){
	    if (spawnMode)
	    {
	        if (Input.GetKeyDown(spawnKey))
	        {
	            Debug.Log("RTSBeaconSpawner:TryingToSpawnBeacon!");
	            SpawnBeacon();
	        }

	        if (Input.GetKeyUp(spawnKey))
	        {
	            // Re-arming on key release means holding the key spawns at most one beacon.
	            spawnSwitch = true;
	        }
	    }
	}
	
	void SpawnBeacon() {
        if (spawnSwitch && myBeacon == null)
        {
            GameObject beacon = (GameObject)Instantiate(moveCommandBeacon, zalnetiaTransform.position, zalnetiaTransform.rotation);
            myBeacon = beacon;

            RTSCommandBeacon rtsc = beacon.GetComponent<RTSCommandBeacon>();
            RTSMoveCommandBeacon rtsmc = beacon.GetComponent<RTSMoveCommandBeacon>();

            // Assign master, if assigned
            if (commander != null)
            {
                // Both beacon components must be present on the prefab, because they are used
                // without null checks.
                rtsc.commander = commander;
                rtsmc.commander = commander; 
                rtsc.unitTag = commander.unitTag;
            }

            // Assign plantCounter, if assigned
            if (cursor == null)
            {
                // Synchronise the ID thing, so that on each target more than one beacons are not assigned.
                plantCounter++;
                rtsc.plantCounter = plantCounter;
            }
            else
            {
                // Get the synched master IDs from master cursor.
                cursor.incrementPlantCounter();
                rtsc.plantCounter = cursor.getPlantCounter();
                rtsc.cursor = cursor;
            }

            // Only the move component is marked persistent.
            rtsmc.persistent = true;
            
            rtsc.searchMode = (int)SearchModes.Closest;
            rtsmc.searchMode = (int)SearchModes.Closest;

            rtsmc.findSubjectSwitch = true;
            spawnSwitch = false;
        }
	}
}
