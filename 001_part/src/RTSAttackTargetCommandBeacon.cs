/*
 * Keeps a spinning marker floating above the command beacon's subject unit and periodically makes
 * that subject the attack target of friendly units within range. Each frame, FollowSubject moves
 * the marker first and destroys it once the subject is gone. AttackBroadcast then runs on its
 * clock, reading the commander's army (plus allies when includeAllies is set). A unit is claimed
 * unless it already follows another beacon that is nearer to it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(RTSCommandBeacon))]
public class RTSAttackTargetCommandBeacon : MonoBehaviour {

	public float rotationSpeed = 60;
	
	public float broadcastInterval = 0.25f;
	private float broadcastClock;
	
	public float tagHeight = 2;
	
	public bool includeAllies = true;
	
	private Transform qacTransform;
	private RTSCommandBeacon qacRTSCommandBeacon;
	// Use this for initialization
	void Start () {
		AssignComponents();
	}
	
	// Update is called once per frame
	void Update () {
		FollowSubject();
		AttackBroadcast();
	}
	void AttackBroadcast(){
		if (broadcastClock <= 0) {
			AssignComponents();
			ArrayList candidateList = qacRTSCommandBeacon.commander.GetMyArmyArrayList();
			if(includeAllies){
				candidateList.AddRange(qacRTSCommandBeacon.commander.GetMyAlliesArrayList());
			}
			foreach(RTSUnit unit in candidateList){
				
				if(qacRTSCommandBeacon.commander != null && unit !=null){
				
				float unitDistance = Vector3.Distance(unit.qacTransform.position,transform.position);
				
				// maxAttackRange is measured from the unit to this marker, which hovers above the
				// subject rather than sitting at it.
				if(unitDistance <= unit.maxAttackRange){
					
					if(unit.attackTargetCommandBeacon == null){
						unit.attackTarget = qacRTSCommandBeacon.subject;
						unit.attackTargetCommandBeacon = gameObject;
					} else {
						float attackTargetCommandBeaconDistance = Vector3.Distance(unit.qacTransform.position,unit.attackTargetCommandBeacon.transform.position);
						
						// A unit that already follows a beacon switches only when this one is
						// nearer to it. For example, if its old beacon is 8 away and this one is
						// 5, it switches.
						if(attackTargetCommandBeaconDistance > unitDistance){
							unit.attackTarget = qacRTSCommandBeacon.subject;
							unit.attackTargetCommandBeacon = gameObject;
						}
					}
				}
				
				}
			}
			
			// With the default 0.25 interval, the broadcast runs about four times per second
			// instead of every frame.
			broadcastClock = broadcastInterval;
		} else {
			broadcastClock -= Time.deltaTime;
		}
	}
	
	bool isAttackTagged(GameObject unit){
		
		return false;
	}

	void AssignComponents(){
		if(qacRTSCommandBeacon == null){
			qacRTSCommandBeacon = GetComponent<RTSCommandBeacon>();
		}
		if(qacTransform == null){
			qacTransform = transform;
		}
	}

	void FollowSubject(){
		if(qacRTSCommandBeacon != null){
			if(qacRTSCommandBeacon.subject != null){
				float subjectHeight;
				subjectHeight = qacRTSCommandBeacon.subject.height;
				// The marker sits tagHeight plus the subject's height above the subject's
				// position. For example, 2 + 1.5 puts it 3.5 units above.
				qacTransform.position = qacRTSCommandBeacon.subject.transform.position + new Vector3(0,tagHeight+subjectHeight,0);
				qacTransform.Rotate(0,Time.deltaTime*rotationSpeed,0);
			} else {
				Destroy(gameObject);
			}
		}
	}
}
