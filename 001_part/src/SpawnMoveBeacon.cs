/*
 * On spawn, reads the HeroCursor from the skill's cursor. If that hero has a minion commander, it
 * places a move command beacon here, bound to that commander and its unitTag.
 */
using UnityEngine;

[RequireComponent (typeof (RTSUnitSkill))]
public class SpawnMoveBeacon : MonoBehaviour {

	public GameObject moveCommandBeacon;
	public RTSUnitSkill qacRTSUnitSkill;
	// Use this for initialization
	void Start () {
		qacRTSUnitSkill = GetComponent<RTSUnitSkill>();
		// This runs in Start, after CastSkill has already copied the hero cursor onto the new
		// skill instance.
		HeroCursor cursor = qacRTSUnitSkill.cursor.GetComponent<HeroCursor>();
		if(cursor != null && cursor.heroData.minionCommander != null){
			GameObject commandBeacon = (GameObject)Instantiate(moveCommandBeacon, 
															transform.position, 
															transform.rotation);
			commandBeacon.GetComponent<RTSCommandBeacon>().unitTag = cursor.heroData.minionCommander.unitTag;
			commandBeacon.GetComponent<RTSCommandBeacon>().commander = cursor.heroData.minionCommander;
			commandBeacon.GetComponent<RTSMoveCommandBeacon>().commander = cursor.heroData.minionCommander;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
