/*
 * On a repeating timer, places one hidden move-command beacon for every unit in the commander's
 * army. The beacons are scattered at random around this object at its height, and each is set to
 * the Closest search mode. The timer only repeats while spawnInterval is above zero.
 */
using UnityEngine;

public class RTSUnitSummoner : MonoBehaviour {
    private enum SearchModes
    {
        Closest = 1,
        Furthest = 2,
        Waiting = 3
    }
	
	public GameObject moveCommandBeacon = null;
	public RTSUnitCommander commander = null;
	public float spawnClock = 0;
	public float spawnInterval = 10;
	public bool spawnSwitch = true;
	public float spreadCoefficient = 0.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(spawnClock <= 0){
			if(spawnSwitch){
				spawnSwitch = false;
				SummonUnits();
			}
		}else{
			spawnClock -= Time.deltaTime;
		}
	}
	
	void SummonUnits(){
		if(spawnInterval > 0){
			spawnSwitch = true;
			spawnClock = spawnInterval;
		}
		
		Debug.Log("Spawning a MoveBeacon!!");
		if(commander !=null){
			// Spawn at every army unit possisted by commander
			float spreadDistance = commander.myArmy.Length;
			RTSUnit[] army = commander.myArmy;
			foreach(RTSUnit unit in army){
                Vector3 spawnSpread = new Vector3(Random.Range(-(spreadDistance * spreadCoefficient), spreadDistance * spreadCoefficient), 0, Random.Range(-(spreadDistance * spreadCoefficient), spreadDistance * spreadCoefficient));
				spawnSpread += transform.position;
				spawnSpread.y = transform.position.y;
				// The loop variable is not used, so the army only sets how many beacons are made,
				// not where they go.
				PlantMoveBeaconUnrestricted((int)SearchModes.Closest, spawnSpread); 
			}
		}
	}
	
	void PlantMoveBeaconUnrestricted(int searchMode, Vector3 location){
		if(moveCommandBeacon !=null){
			GameObject beacon = (GameObject)Instantiate(moveCommandBeacon, location, transform.rotation);
			beacon.GetComponent<RTSMoveCommandBeacon>().searchMode = searchMode;
            // These beacons get a fixed plantCounter rather than one drawn from a counter
            // sequence.
            beacon.GetComponent<RTSCommandBeacon>().plantCounter = 3200000;
			if(commander != null){
				beacon.GetComponent<RTSMoveCommandBeacon>().commander = commander;
				// The beacon is hidden only when a commander is assigned; otherwise it stays
				// visible.
				beacon.GetComponent<MeshRenderer>().enabled = false;
			}
		}
	}
}
