/*
 * Creates groups of units on a countdown and passes its commander, tag, waypoint and chase
 * settings on to each one. With spawnInterval above zero it reschedules after every batch and
 * shortens the interval. With spawnInterval at zero or below it spawns once and stops, because
 * spawnSwitch is never set again.
 */
using UnityEngine;

public class RTSUnitSpawner : MonoBehaviour {
	public RTSUnit spawnUnit;
	public RTSUnitCommander commander;
	public string spawnUnitTag;
    public RTSPatrolPoint defaultWaypoint;
    public bool reverseWaypointOrder = false;
    public bool chaseTarget = false;
	public float spawnClock = 0;
	public float spawnInterval = 10;
    public float spawnIntervalDecrement = 0;
    public float minSpawnInterval = 1;
    public int spawnCount = 1;
    public float maxChaseRange = 1000;
	public bool spawnSwitch = true;
	public float spreadCoefficient = 1;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// spawnClock starts at 0 by default, so the first batch appears on the first frame.
		if(spawnClock <= 0){
			if(spawnSwitch){
				spawnSwitch = false;
				SpawnObjects();
			}
		}else{
			spawnClock -= Time.deltaTime;
		}
	}
	
	void SpawnObjects(){
        if (spawnInterval > 0)
        {
            spawnClock = spawnInterval;
            spawnSwitch = true;
            // The interval stays strictly above minSpawnInterval. For example, with interval 10,
            // decrement 3 and minimum 1 it goes 10, 7, 4, and then holds at 4 because 4 − 3 = 1 is
            // not above 1.
            if (spawnInterval - spawnIntervalDecrement > minSpawnInterval)
            {
                spawnInterval -= spawnIntervalDecrement;
            }
        }

        if (spawnUnit != null)
        {
            for (int i = 0; i < spawnCount; i++)
            {
                // The scatter grows with the batch size. For example, with spawnCount 4 and
                // spreadCoefficient 1, each unit lands up to ±4 units away in x and z.
                Vector3 spawnSpread = new Vector3(Random.Range(-spawnCount * spreadCoefficient, spawnCount * spreadCoefficient), 0, Random.Range(-(spawnCount * spreadCoefficient), (spawnCount * spreadCoefficient)));
                RTSUnit rtsu = (RTSUnit)Instantiate(spawnUnit, transform.position + spawnSpread, transform.rotation);
                rtsu.commander = commander;
                rtsu.tag = spawnUnitTag;
                rtsu.reverseWaypointOrder = reverseWaypointOrder;
                rtsu.chaseTarget = chaseTarget;
                rtsu.maxChaseRange = maxChaseRange;
                if(defaultWaypoint != null){
                    rtsu.wayPoint = defaultWaypoint;
                }
            }
        }
		
	}
}
