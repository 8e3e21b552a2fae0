/*
 * Spreads target checks across physics steps. Each FixedUpdate calls TargetCheck on up to
 * perFrameTargetAssignments units and the same number of targeting spheres, walking cached arrays
 * by index. The arrays are fetched again only after the refresh interval has run out and the unit
 * pass has reached its end.
 */
using UnityEngine;

public class RTSTargetingMaster : MonoBehaviour {

	private float refreshClock;
	public float refreshInterval = 0.25f;
	private RTSUnit[] units;
	private RTSTargetingSphere[] targetingSpheres;
	private int unitCount;
	private int targetingSphereCount;
	private int unitIndex;
	private int targetingSphereIndex;
	private int perFrameTargetAssignments = 5;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		RefreshTargetLists();
		AssignTargets();
	}
	
	void RefreshTargetLists(){
		if(refreshClock <= 0 && unitIndex >= unitCount){
			units = FindObjectsOfType(typeof(RTSUnit)) as RTSUnit[];
			targetingSpheres = FindObjectsOfType(typeof(RTSTargetingSphere)) as RTSTargetingSphere[];	
			unitCount = units.Length;
			targetingSphereCount = targetingSpheres.Length;
			unitIndex = 0;
			targetingSphereIndex = 0;
			refreshClock = refreshInterval;
		}
		refreshClock -= Time.fixedDeltaTime;
	}
	
	void AssignTargets(){
		// With 23 units at 5 per step, one pass takes 5 steps; destroyed entries are skipped but
		// still use up a slot.
		for(int i = 0; i < perFrameTargetAssignments && unitIndex < units.Length; i++){
			if(units[unitIndex] != null)
				units[unitIndex].TargetCheck();
			unitIndex++;
		}
		for(int i = 0; i < perFrameTargetAssignments && targetingSphereIndex < targetingSpheres.Length; i++){
			if(targetingSpheres[targetingSphereIndex] != null)
				targetingSpheres[targetingSphereIndex].TargetCheck();
			targetingSphereIndex++;
		}
	}
}
