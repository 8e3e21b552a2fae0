/*
 * Shows on a TextMesh the count of all move beacons in the scene, of any commander, against this
 * commander's army size (for example "3/10"). The beacon list is rescanned every frame, and the
 * text is blanked when there are none.
 */
using UnityEngine;

public class RTSMoveCommandBeaconCounter : MonoBehaviour{
	private RTSMoveCommandBeacon[] beaconList;
	
	public RTSUnitCommander commander;
	
	public TextMesh display;
	
	void Start () {
		beaconList = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
	}

	void Update () {
		
		beaconList = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
		
		if(display != null && commander != null){
			if(beaconList.Length > 0){
			display.text = beaconList.Length.ToString()+"/"+commander.myArmy.Length;
			} else {
				display.text = string.Empty;
			}
		}
		
	}
}
