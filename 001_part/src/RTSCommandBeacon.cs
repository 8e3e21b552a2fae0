using UnityEngine;
using System.Collections;

[RequireComponent (typeof(RTSUtilities))]

public class RTSCommandBeacon : MonoBehaviour {
	
	enum SearchModes {
		Closest = 1,
		Furthest = 2,
		Waiting = 3
	}
	public int searchMode = (int)SearchModes.Closest;
	public float proximityLimit = 2.5f;
	public float armingDelay = 0.07f;
	public bool countdownSwitch;
	
	public RTSUnit subject; //unit associated with the command
	public RTSCursor cursor; //cursor that created the command beacon
	public RTSUnitCommander commander; //commander of the unit charged with carrying out this command
	public float lifetimeClock;
	
	public string unitTag;
	public int plantCounter;
	
	private RTSUtilities qacRTSUtilities;

	// Use this for initialization
	void Start () {
		qacRTSUtilities = GetComponent<RTSUtilities>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public GameObject findLowestPlantCount(){
		RTSCommandBeacon[] commandBeaconList = FindObjectsOfType(typeof(RTSCommandBeacon)) as RTSCommandBeacon[];
		int minPlantCounter = 32000000;
		GameObject result = null;
		
		foreach(RTSCommandBeacon cb in commandBeaconList){
			if(cb.plantCounter < minPlantCounter){
				result = cb.gameObject;
				minPlantCounter = cb.plantCounter;
			}
		}
		return result;
	}
	
	//overload to filter beacons by tag
	public GameObject findLowestPlantCount(string tagFilter){
		RTSCommandBeacon[] commandBeaconList = FindObjectsOfType(typeof(RTSCommandBeacon)) as RTSCommandBeacon[];
		int minPlantCounter = 32000000;
		RTSCommandBeacon result = null;
		
		foreach(RTSCommandBeacon cb in commandBeaconList){
			if(cb.commander != null && commander != null && cb.commander.unitTag == commander.unitTag && cb.plantCounter < minPlantCounter){
				result = cb;
				minPlantCounter = result.plantCounter;
			}
		}
		if(result != null){
			return result.gameObject;
		} else {
			return null;
		}
	}

	//overload to search provided list of Beacons
	public GameObject findLowestPlantCount(ArrayList commandBeaconList){
		int minPlantCounter = 32000000;
		GameObject result = null;
	
		foreach(GameObject cb in commandBeaconList){
			if(cb != null)
			if(cb.GetComponent<RTSCommandBeacon>().plantCounter < minPlantCounter){
				result = cb;
				minPlantCounter = cb.GetComponent<RTSCommandBeacon>().plantCounter;
			}
		}
		return result;
	}

	//returns a list of candidateUnits not already Commanded by an RTSCommandBeacon
	public ArrayList getFreeUnits(ArrayList candidateList){
		ArrayList result = new ArrayList();
		foreach(Object candidate in candidateList){
			GameObject candidateUnit = candidate is Component ? ((Component)candidate).gameObject : (GameObject)candidate;
			if(candidateUnit != null){
				if(candidateUnit.GetComponent<RTSUnit>().moveCommandBeacon == null){
					result.Add(candidateUnit);
				}
			}
		}
		return result;
	}

	//findClosestTarget overrides RTSUtilities
	public RTSUnit findClosestTarget(ArrayList candidateList){
		ArrayList freeUnits = getFreeUnits(candidateList);
		if(qacRTSUtilities == null){
			qacRTSUtilities = GetComponent<RTSUtilities>();
		}
		return qacRTSUtilities.findClosestTarget(freeUnits);
	}
	
	//overload to include search radius
	public RTSUnit findClosestTarget(ArrayList candidateList, float searchRadius){
		ArrayList freeUnits = getFreeUnits(candidateList);
		if(qacRTSUtilities == null){
			qacRTSUtilities = GetComponent<RTSUtilities>();
		}
		return qacRTSUtilities.findClosestTarget(freeUnits,searchRadius);
	}
	
	public RTSUnit findFurthestTarget(ArrayList candidateList){
		if(qacRTSUtilities == null){
			qacRTSUtilities = GetComponent<RTSUtilities>();
		}
		ArrayList freeUnits = getFreeUnits(candidateList);
		return qacRTSUtilities.findFurthestTarget(freeUnits);
	}
	
	//finds and kills least recently planted command beacon with the same tag
	void KillLeastRecentBeacon(){
		//find least recently planted command beacon
		if(subject == null){
			GameObject oldestCommandBeacon = findLowestPlantCount(commander.unitTag);
			Destroy(oldestCommandBeacon);
		}
	}
}
