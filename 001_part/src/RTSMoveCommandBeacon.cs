/*
 * Acts as a move-order marker that, once armed, picks a unit, sends its NavMeshAgent here and
 * links the unit back through moveCommandBeacon. The arming clock starts in Start and counts down
 * in FixedUpdate only while the shared RTSCommandBeacon's countdownSwitch is on; holding
 * armDelayKey keeps releasing the subject. After arming, one search runs, and CheckPopCap may
 * delete the oldest beacon of the same commander. From then on the beacon removes itself if its
 * subject is gone or now points to another beacon. Arrival is detected through trigger callbacks.
 * A beacon destroyed while still holding a subject sends that unit back to its current post.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(RTSCommandBeacon))]
public class RTSMoveCommandBeacon : MonoBehaviour {

	enum SearchModes {
		Closest = 1,
		Furthest = 2,
		Waiting = 3
	}
	public int searchMode = (int)SearchModes.Closest;
	public float proximityLimit = 2.5f;
	public float armingDelay = 0.25f;
	private float armingClock = 0.05f;
	public bool countdownSwitch;
	
	public float searchRadius;
	
	public RTSUnit subject; //unit associated with the command
	public RTSUnitCommander commander;
	
	public bool persistent;
	
	private GameObject tempSubj;
	
	private RTSMoveCommandBeacon qacRTSMoveCommandBeacon;
	private RTSCommandBeacon qacRTSCommandBeacon;
	private RTSUtilities qacRTSUtilities;
	
	private LineRenderer subjectTrackingLine;
	
	public bool findSubjectSwitch = true;
	
	public KeyCode armDelayKey = KeyCode.LeftShift;
	
	// Use this for initialization
	void Start () {
		
		// The field initialiser is overwritten here, so armingDelay is the real wait before the
		// first search.
		armingClock = armingDelay;
		
		qacRTSCommandBeacon = GetComponent<RTSCommandBeacon>();
		qacRTSMoveCommandBeacon = GetComponent<RTSMoveCommandBeacon>();
	
		qacRTSUtilities = GetComponent<RTSUtilities>();
	
		subjectTrackingLine = GetComponentInChildren<LineRenderer>();

		if(Input.GetKey(armDelayKey)){
			ClearSubject();
			armingDelay = 0.25f;
			CheckPopCap();
		} else if(subject != null){
			SummonSubject();
			findSubjectSwitch = false;
		} else {
			CheckPopCap();
		}
	}

	void OnDestroy(){
		if(subject != null){
			RTSUnit unit = subject.GetComponent<RTSUnit>();
			subject.GetComponent<NavMeshAgent>().destination = unit.currentPost;
		}
	}
	
	/// <summary>
	/// Releases the subject so that it treats its present position as its post and no longer points
	/// at this beacon.
	/// </summary>
	void ClearSubject(){
		if(subject != null){
			RTSUnit subj = subject.GetComponent<RTSUnit>();
			subj.currentPost = subject.transform.position;
			subj.moveCommandBeacon = null;
			subject = null;
		}
	}

	/// <summary>
	/// The cap is the selected unit count when units are selected. Otherwise it is the army size
	/// (plus one while armDelayKey is held), limited by maxCommandCount when that is positive. For
	/// example, with an army of 12, a maxCommandCount of 8 and 9 beacons, the cap is 8 and the
	/// oldest beacon goes. Each call removes at most one beacon.
	/// </summary>
	void CheckPopCap(){
		if(commander != null){
			RTSMoveCommandBeacon[] mcbs = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
			ArrayList mcbsFiltered = RTSUtilities.FilterMoveCommandBeaconsByTagArrayList(commander.unitTag,mcbs);
			if(commander.selectedUnits.Count > 0){ //if there are selected units
				//if too many beacons, kill least recently planted
				if(mcbsFiltered.Count > commander.selectedUnits.Count){
					KillLeastRecentBeacon();
				}
			} else if(commander.selectedUnits.Count == 0){ //if no selected units
				int unitCount;
				if(Input.GetKey(armDelayKey)){
					unitCount = commander.myArmy.Length+1;
				} else {
					unitCount = commander.myArmy.Length;
				}
				if(commander.maxCommandCount > 0 && unitCount > commander.maxCommandCount){
					unitCount = commander.maxCommandCount;
				}
				
				if(mcbsFiltered.Count > unitCount){
					KillLeastRecentBeacon();
				}
			}
		}
	}
	
	/// <summary>
	/// Acts only while this beacon has no subject. The oldest beacon sharing the commander's tag
	/// may be this one. Its subject is taken over and summoned before the old beacon is destroyed
	/// immediately, so that unit heads to this marker instead.
	/// </summary>
	void KillLeastRecentBeacon(){
		//find least recently planted command beacon
		if(subject == null){
			GameObject oldestCommandBeacon = qacRTSCommandBeacon.findLowestPlantCount(commander.unitTag);
			if(oldestCommandBeacon != null){
				RTSMoveCommandBeacon oldestMoveCommandBeacon = oldestCommandBeacon.GetComponent<RTSMoveCommandBeacon>();
				if(oldestMoveCommandBeacon.subject != null){
					subject = oldestMoveCommandBeacon.subject;
					SummonSubject();
				}
			}
			DestroyImmediate(oldestCommandBeacon);
		}
	}
	
	void crowdControl(){
		GameObject[] cbList = GameObject.FindGameObjectsWithTag("CommandBeacons");
		foreach(GameObject cb in cbList){
			float distance = (cb.transform.position-transform.position).sqrMagnitude;
			if(distance < proximityLimit){
				if(cb != gameObject){
					Destroy(gameObject);
					findSubjectSwitch = false;
				}
			}
		}
	}
	
	void FixedUpdate () {
		// The countdown switch and commander live on the shared RTSCommandBeacon and are copied
		// each physics step.
		countdownSwitch = qacRTSCommandBeacon.countdownSwitch;
		
		if(countdownSwitch){
			if(Input.GetKey(armDelayKey)){
				ClearSubject();
				armingDelay = 0.25f;
			} else if(armingClock > 0 && searchMode != (int)SearchModes.Waiting){
				armingClock -= Time.deltaTime;
			}
		}
		if(qacRTSCommandBeacon.commander != null){
			commander = qacRTSCommandBeacon.commander;
		}
		if(armingClock <= 0){
			// The search, summon and cap check run only once, on the first step after arming.
			if(findSubjectSwitch){
				findSubject();
				SummonSubject();
				CheckPopCap();
				findSubjectSwitch = false;
			}
			//if the subject dies or linked moveCommandBeacon does, kill yourself
			if(subject == null){
				Destroy(gameObject);
			} else if(subject.GetComponent<RTSUnit>().moveCommandBeacon != gameObject){
				Destroy(gameObject);
			}

		}
		if(subject != null){
			// The destination is re-sent every physics step, so the unit keeps heading here even
			// if other code changes its path.
			subject.GetComponent<NavMeshAgent>().destination = transform.position;
		}
		drawSubjectTrackingLine();
	}
	
	void drawSubjectTrackingLine(){
		if(subjectTrackingLine != null && subject != null){
		subjectTrackingLine.SetPosition(0,transform.position);
		subjectTrackingLine.SetPosition(1,subject.transform.position);
		Color transparentWhite = new Color(1,1,1,0.75f);
		subjectTrackingLine.renderer.material.color = transparentWhite;
		}
	}
	
	/// <summary>
	/// With no selection, candidates are objects tagged with the commander's unitTag whose beacon
	/// is missing or inactive. With a selection, the selectedUnits list itself is used.
	/// RTSCommandBeacon's search then keeps only units whose moveCommandBeacon is null. In Waiting
	/// mode no search runs, so subject stays null.
	/// </summary>
	void findSubject(){
		if(subject == null && commander != null){
			ArrayList candidateList = new ArrayList();
			
			if(commander.selectedUnits.Count == 0) {
				GameObject[] subjList = GameObject.FindGameObjectsWithTag(commander.unitTag);
				
				foreach(GameObject unitGO in subjList){ 
					if(unitGO.GetComponent<RTSUnit>().moveCommandBeacon == null){
						candidateList.Add(unitGO);
					} else if(!unitGO.GetComponent<RTSUnit>().moveCommandBeacon.active){
						candidateList.Add(unitGO);
					}
				}
				
			} else {
				Debug.Log("RTSMoveCommandBeacon:ChoosingFromSelectedUnits");
				candidateList = commander.selectedUnits;
			}
			switch(searchMode){
			case (int)SearchModes.Closest:
				// A positive searchRadius limits the closest search; zero or less searches without
				// a radius limit.
				if(searchRadius > 0f){
					subject = qacRTSCommandBeacon.findClosestTarget(candidateList,searchRadius);
				} else { 
					subject = qacRTSCommandBeacon.findClosestTarget(candidateList);
				}
				break;
			case (int)SearchModes.Furthest:
				subject = qacRTSCommandBeacon.findFurthestTarget(candidateList);
				break;
			default:
				break;
			}
		}
	}

	void SummonSubject(){
		if(subject != null){
			NavMeshAgent sNMA = subject.GetComponent<NavMeshAgent>();
			RTSUnit u = subject.GetComponent<RTSUnit>();
			
			if(sNMA != null){
				sNMA.destination = transform.position;
			}
			if(u != null){
				u.moveCommandBeacon = gameObject;
			}
		}
	}

	//track other, if it has an RTSUnit and that RTSUnit is our subject, and we're transient (persistent = false) then kill ourselves, and set subjects current post to our position
	void OnTriggerStay(Collider other) {
    	checkArrival(other);
    }
    
    void OnTriggerEnter(Collider other){
    	checkArrival(other);
    }
    
    void checkArrival(Collider other){
    	if(subject != null && persistent == false){
    		if(other.gameObject.GetComponent<RTSUnit>() == subject){
    			checkArrivalNavAgent(other);
    		}
    	}
    }

    /// <summary>
    /// Arrival requires both trigger contact with the subject and an agent remainingDistance within
    /// proximityLimit (2.5 by default).
    /// </summary>
    void checkArrivalNavAgent(Collider other){
    	if(subject != null && persistent == false){
    		if(other.gameObject.GetComponent<RTSUnit>() == subject){
    			RTSUnit currentSubject = subject.GetComponent<RTSUnit>();
    			NavMeshAgent subjectNMA = subject.GetComponent<NavMeshAgent>();
    			if(subjectNMA.remainingDistance <= proximityLimit){
			    	// Subject and links are cleared before Destroy, so OnDestroy does not send the
			    	// unit back to its old post.
			    	currentSubject.currentPost = transform.position;
			    	subject = null;
			    	currentSubject.moveCommandBeacon = null;
			    	Destroy(gameObject);
			    }
    		}
    	}
    }
}
