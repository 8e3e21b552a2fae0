/*
 * Turns mouse input into unit selection and commands each frame, casting a ray from the main
 * camera through the mouse or, when paintGun is set, along paintGun's forward axis. Update sends
 * control to OldMethod or MattsMethod according to traditionalMode. Both cast against the layer
 * masks in priority order: in-world GUI, then units, then (in MattsMethod only) command beacons,
 * then terrain, and they stop early on a GUI or unit hit. Selections live in selectedUnits, which
 * ManageSelectionBox shares by reference with commander.selectedUnits. Move beacons are
 * instantiated from prefabs and stamped with commander, cursor, searchMode and a rising
 * plantCounter. Start must run before Update because it creates both lists.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Unity adds an RTSUnitilities-free dependency check here: adding this script also adds an
/// RTSUtilities component to the same GameObject.
/// </summary>
[RequireComponent(typeof(RTSUtilities))]

public class RTSCursor : MonoBehaviour
{
	public GameObject moveCommandBeacon;
	public GameObject attackTargetCommandBeacon;
	public GameObject selectionTag;
	/// <summary>
	/// Each mask is a bit field, so 1 &lt;&lt; 9 matches only layer 9; every raycast below passes
	/// one mask's value, so it hits only that layer.
	/// </summary>
	public LayerMask terrainMask = 1 << 9;
	public LayerMask unitMask = 1 << 8;
	public LayerMask inWorldGuiMask = 1 << 10;
	public LayerMask commandBeaconMask = 1 << 11;
	public RTSUnitCommander commander;
	public float raycastLength = 150;
	
	/// <summary>
	/// When false, Update only refreshes selectedUnitCount and handles no input.
	/// </summary>
	public bool active = true;
	
	public KeyCode selectionModeKey = KeyCode.LeftControl;
	public KeyCode formationModeKey = KeyCode.E;
	public KeyCode selectionBoxKey = KeyCode.Mouse0;
	/// <summary>
	/// MattsMethod polls these with Input.GetKey, so holding one plants or moves beacons every
	/// frame, limited by proximityLimit; OldMethod reads mouse buttons 0 and 1 directly.
	/// </summary>
	public KeyCode commandKeyA = KeyCode.Mouse0;
	public KeyCode commandKeyB = KeyCode.Mouse1;
	public KeyCode commandKeyC = KeyCode.Mouse2;
	
	/// <summary>
	/// Compared against sqrMagnitude, so this is a squared distance: 2.5 means the cursor must move
	/// more than about 1.58 units from prevPlantPoint.
	/// </summary>
	public float proximityLimit = 2.5f;
	public float stateCheckRate = 4;
	
	
	public GameObject paintGun;
	public bool traditionalMode;
	public bool selectionBoxMode;
	public bool formationMode;
	
	/// <summary>
	/// Cleared when a command key touches a beacon; it is set again only when neither command key
	/// is held over terrain, so one press cannot both drag or delete a beacon and spawn new ones.
	/// </summary>
	private bool beaconSpawnSwitch=true; //guards against clicking with the mouse based off keyboard keyboard
	/// <summary>
	/// Starts false, so beacons ignore touches until the first mouse release over terrain. The
	/// beacon check runs before the terrain block, so on a press frame it still sees true, and the
	/// terrain block clears it afterwards.
	/// </summary>
	private bool beaconTouchSwitch; //guards againt players on mousedown clicking and draggging
	
	private bool beaconDragSwitch; //used when alt clicking in on a move beacom
	private GameObject beaconToDrag;
	private bool inWorldGUI; //it makes things easy if one of these is constantly active/not
	/// <summary>
	/// Passed to beacons as int; Waiting marks beacons bound to one unit.
	/// </summary>
	private enum SearchModes { Closest = 1, Furthest = 2, Waiting = 3};
	
	/// <summary>
	/// Screen corners of the selection box in Unity's bottom-left-origin mouse coordinates, -1
	/// until the first press.
	/// </summary>
	private int mousedownScreenX=-1;
	private int mousedownScreenY=-1;
	private int mouseupScreenX=-1;
	private int mouseupScreenY=-1;
	
	/// <summary>
	/// PlantMoveBeacon stores the planted location here; the other plant methods store the cursor's
	/// own position.
	/// </summary>
	private Vector3 prevPlantPoint = Vector3.zero;
	private int plantCounter;
	
	public ArrayList selectedUnits;
	public ArrayList beaconList;
	
	private AnalyticsMaster anltcsMaster;
	
	private int selectedUnitCount;	
	
	void Start() 
	{
		prevPlantPoint = transform.position;
		selectedUnits = new ArrayList();
		beaconList = new ArrayList();
		Color semiTrans = new Color(1f,1f,1f,.5f);
		// Tints this cursor object's own material half transparent.
		renderer.material.color = semiTrans;
		if (anltcsMaster == null) 
		{
			anltcsMaster = FindObjectOfType(typeof(AnalyticsMaster)) as AnalyticsMaster;
		}
	}
	
	void Update()
	{
		selectedUnitCount = selectedUnits.Count;
		
		if (active)
		{
			if (traditionalMode)
			{			
				OldMethod();
			}
			else
			{
				MattsMethod();
			}
		}
	}
	
	/// <summary>
	/// Left release on an own unit selects only that unit. Right release on another unit scatters
	/// the selection around it as attackers. Right press on terrain replaces all move beacons with
	/// one per selected unit.
	/// </summary>
	private void OldMethod()
	{
		Ray ray;
		inWorldGUI = false;
		if (paintGun == null)
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		else
		{
			ray = new Ray(paintGun.transform.position,paintGun.transform.forward);
		}
		
		// In this mode box selection is always on, driven by presses and releases of
		// selectionModeKey.
		ManageSelectionBox();
		selectionBoxMode = true;
		
		RaycastHit hit;
		
		// A GUI hit parks the cursor at the origin and returns, so clicks on in-world GUI issue no
		// commands.
		if (Physics.Raycast(ray, out hit,raycastLength,inWorldGuiMask.value))
		{
			transform.position = Vector3.zero;
			inWorldGUI = true;
			return;
		}
		
		if (Physics.Raycast(ray, out hit,raycastLength,unitMask.value)&&!inWorldGUI)
		{
			// Takes RTSUnit from the root of the hit collider's hierarchy.
			RTSUnit subject = hit.collider.transform.root.GetComponent<RTSUnit>();
						
			if (Input.GetMouseButtonUp(0) && subject.tag == commander.unitTag)
			{
				ClearSelections();
				plantSelectionTag(subject);
			}
			
			if (Input.GetMouseButtonUp(1)&&!inWorldGUI&&subject.tag!=commander.unitTag)
			{
				
				// Scatter grows with selection size: 5 selected units give x and z offsets within
				// ±2.
				float numObjects = selectedUnits.Count;
				
				foreach (RTSUnit selectedObject in selectedUnits)
				{
					RTSUnit ru = selectedObject.GetComponent<RTSUnit>();
					NavMeshAgent nma = selectedObject.GetComponent<NavMeshAgent>();
					
					// Height comes from the cursor, not the target.
					Vector3 navPoint = 
						new Vector3(
							subject.transform.position.x+Random.Range(-numObjects*.4f,numObjects*.4f),
							transform.position.y,
							subject.transform.position.z+Random.Range(-numObjects*.4f,numObjects*.4f));
					nma.destination = navPoint;
					ru.currentPost = navPoint;
					ru.attackTarget = subject;
					
					if(ru.moveCommandBeacon != null)
					{
						Destroy (ru.moveCommandBeacon);
					}

				}
			}
			
			// Returns whether or not a button was used, so a unit under the ray blocks terrain
			// handling and the cursor does not move this frame.
			return;
		}
		
		
		if (Physics.Raycast(ray, out hit,raycastLength,terrainMask.value)&&!inWorldGUI)
		{			
			transform.position = hit.point;
			
			//THE NAV COMMAND
			if (Input.GetMouseButtonDown(1))
			{
				// Destroys every RTSMoveCommandBeacon in the scene, not only those of the selected
				// units.
				ClearMoveBeacons();
				float numObjects = selectedUnits.Count;
				
				foreach (RTSUnit subject in selectedUnits)
				{
					
					if (subject != null)
					{
						// With 3 selected, each unit gets x and z offsets in [-1.2, 1.2] around
						// the hit, and y is then forced to the hit height.
						Vector3 location = new Vector3(Random.Range(-numObjects*.4f,numObjects*.4f),0,Random.Range(-numObjects*.4f,numObjects*.4f)); 
						location+=hit.point;
						location.y=hit.point.y;
						Debug.Log("Moving: "+subject.name+":"+location);
						
						
						PlantMoveBeaconSpecific(subject,location);
					}
				}
			}
		}
	}
	
	private void MattsMethod()
	{
		Ray ray;
		inWorldGUI = false;
		if (paintGun == null)
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		else
		{
			ray = new Ray(paintGun.transform.position,paintGun.transform.forward);
		}
		
		// GetKeyUp is included so that the release frame still reaches ManageSelectionBox, which
		// finishes the selection on that frame.
		if (Input.GetKey(selectionModeKey) || Input.GetKeyUp(selectionModeKey))
		{
			selectionBoxMode = true;
			ManageSelectionBox();
		}
		else
		{
			selectionBoxMode = false;
		}
		
		
		
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit,raycastLength,inWorldGuiMask.value))
		{
			transform.position = Vector3.zero;
			inWorldGUI = true;
			return;
		}
		
		
		if (Physics.Raycast(ray, out hit,raycastLength,unitMask.value)&&!inWorldGUI)
		{
			// The cursor snaps to the unit. A right press marks it as an attack target; a left
			// press removes its attack beacons.
			GameObject subject = hit.collider.transform.root.gameObject;
			transform.position = subject.transform.position;
			RTSUnit subjectScript = subject.GetComponent<RTSUnit>();
			if (Input.GetMouseButtonDown(1))
			{
				PlantAttackTargetBeacon(subjectScript,transform.position);
			}
			
			if (Input.GetMouseButtonDown(0))
			{
				Destroy(subjectScript.attackTargetCommandBeacon);
				subjectScript.attackTargetCommandBeacon=null;
				KillAttackTargetBeacon(subject);
			}
			return;
		}
		
		
		//////////////////////////////////////////////////////////////////////////////////////////////
		//MANAGE TOUCHING COMMAND BEACONS
		if (Physics.Raycast(ray, out hit,raycastLength,commandBeaconMask.value)&&!inWorldGUI&&beaconTouchSwitch)
		{
			// With commandKeyA held and terrain under the ray, a drag starts and continues while
			// the key stays down. CommandKeyB sends the beacon's subject back to its currentPost
			// and destroys the beacon.
			GameObject commandBeacon = hit.collider.gameObject;			
			
			if (Input.GetKey(commandKeyA))
			{
				if (Physics.Raycast(ray, out hit,raycastLength,terrainMask.value))
				{
					beaconDragSwitch = true;
					beaconToDrag = commandBeacon;
				}
				beaconSpawnSwitch = false;
			}
			if (Input.GetKey(commandKeyB))
			{
				RTSMoveCommandBeacon commandScript = commandBeacon.GetComponent<RTSMoveCommandBeacon>();
				
				if (commandScript.subject != null)
				{
					RTSUnit subjectRTS = commandScript.subject.GetComponent<RTSUnit>();
					NavMeshAgent subjectNMA = commandScript.subject.GetComponent<NavMeshAgent>();
					if (subjectNMA!=null&&subjectRTS!=null)
					{
						subjectNMA.destination = subjectRTS.currentPost;
					}
					
				}
				
				Destroy(commandBeacon);
				beaconSpawnSwitch = false;
			}

		}
		
		//SPAWN ALL TYPES OF COMMAND BEACONS
		if (Physics.Raycast(ray, out hit,raycastLength,terrainMask.value)&&!inWorldGUI)
		{	
			// Releasing both command keys over terrain re-arms spawning and ends any drag.
			if (!Input.GetKey(commandKeyA)&&!Input.GetKey(commandKeyB))
			{
				beaconSpawnSwitch = true;
				beaconDragSwitch = false;
				beaconToDrag = null;
			}
			
			transform.position = hit.point;
			
			// A dragged beacon follows the terrain hit every frame until the keys are released.
			if (beaconDragSwitch && beaconToDrag != null)
			{
				beaconToDrag.transform.position = hit.point;
			}
			
			if (beaconSpawnSwitch)
			{
				if (Input.GetKey(commandKeyA)&&!selectionBoxMode)
				{
					// With a selection, the list variant caps beacons at one per selected unit;
					// without one, a free beacon is planted that counts down and destroys itself.
					if (selectedUnits.Count>0)
					{
						PlantMoveBeaconSpecific(selectedUnits,(int)SearchModes.Closest,transform.position);
					}
					else
					{
						PlantMoveBeacon((int)SearchModes.Closest,transform.position);
					}
				}
				if (Input.GetKey(commandKeyB)&&!selectionBoxMode)
				{
					if (selectedUnits.Count>0)
					{
						PlantMoveBeaconSpecific(selectedUnits,(int)SearchModes.Furthest,transform.position);
					}
					else
					{
						PlantMoveBeacon((int)SearchModes.Furthest,transform.position);
					}
					
				}
			}
			
			// Pressing either button blocks beacon touches from the next frame on; releasing
			// re-enables them.
			if (Input.GetMouseButtonDown(0)||Input.GetMouseButtonDown(1))
			{
				beaconTouchSwitch = false;
			}
			if (Input.GetMouseButtonUp(0)||Input.GetMouseButtonUp(1))
			{
				beaconTouchSwitch = true;
			}
		}
	}

	//BOX SELECTIN'
	private void ManageSelectionBox()
	{
		// The press corner is stored at key-down. On key-up the previous selection is cleared and
		// every army unit whose screen point lies inside the rectangle is selected.
		if (Input.GetKeyDown(selectionModeKey))
		{
			mousedownScreenX = (int) Input.mousePosition.x;
			mousedownScreenY = (int) Input.mousePosition.y;
		}
		
		
		if (Input.GetKeyUp(selectionModeKey))
		{
			mouseupScreenX = (int) Input.mousePosition.x;
			mouseupScreenY = (int) Input.mousePosition.y;
			ArrayList myArmy = commander.GetMyArmyArrayList();
			ClearSelections();
			foreach (RTSUnit unit in myArmy)
			{
				if (unit!=null)
				{
					RTSUnit ru = unit.GetComponent<RTSUnit>();
					Vector3 unitPointOnScreen = Camera.mainCamera.WorldToScreenPoint(ru.qacTransform.position);
					// The four clauses cover the four drag directions. For example, press at
					// (100,300) and release at (400,50) match the first clause, x in [100,400] and
					// y in [50,300].
					if ((((int)unitPointOnScreen.x)>=mousedownScreenX&&((int)unitPointOnScreen.x)<=mouseupScreenX&&((int)unitPointOnScreen.y)<=mousedownScreenY&&((int)unitPointOnScreen.y)>=mouseupScreenY)||
						(((int)unitPointOnScreen.x)<=mousedownScreenX&&((int)unitPointOnScreen.x)>=mouseupScreenX&&((int)unitPointOnScreen.y)>=mousedownScreenY&&((int)unitPointOnScreen.y)<=mouseupScreenY)||
						(((int)unitPointOnScreen.x)<=mousedownScreenX&&((int)unitPointOnScreen.x)>=mouseupScreenX&&((int)unitPointOnScreen.y)<=mousedownScreenY&&((int)unitPointOnScreen.y)>=mouseupScreenY)||
						(((int)unitPointOnScreen.x)>=mousedownScreenX&&((int)unitPointOnScreen.x)<=mouseupScreenX&&((int)unitPointOnScreen.y)>=mousedownScreenY&&((int)unitPointOnScreen.y)<=mouseupScreenY))
					{
						plantSelectionTag(unit);
					}
				}
			}
			
			if (commander != null)
			{
				// Shares the same list object, so later changes show on both sides.
				commander.selectedUnits = selectedUnits;
			}
		}
	}
	
	/// <summary>
	/// The unit is always listed. Only when a selectionTag prefab exists does it get a SpinFollow
	/// marker, and its pending move beacon then becomes its currentPost and is destroyed.
	/// </summary>
	public void plantSelectionTag(RTSUnit unit)
	{
		selectedUnits.Add(unit);
		if(selectionTag != null)
		{
			GameObject selectionTagTemp = (GameObject) Instantiate(selectionTag,transform.position,transform.rotation);
			SpinFollow selectionTagSpinFollow = selectionTagTemp.GetComponent<SpinFollow>();
			selectionTagSpinFollow.target=unit.gameObject;
			
			if(unit.moveCommandBeacon != null)
			{
				unit.currentPost = unit.moveCommandBeacon.transform.position;
				Destroy(unit.moveCommandBeacon);
				unit.moveCommandBeacon=null;
			}
		}
	}
	
	/// <summary>
	/// Destroys every SpinFollow in the scene, which removes the selection markers. BeaconList is
	/// emptied, but its beacons are not destroyed.
	/// </summary>
	public void ClearSelections()
	{
		selectedUnits.Clear();
		beaconList.Clear();
		if (commander!=null)
		{
			commander.selectedUnits.Clear();
		}
		
		SpinFollow[] selectionTags = FindObjectsOfType(typeof(SpinFollow)) as SpinFollow[];
		foreach (SpinFollow selectionTag in selectionTags)
		{
			Destroy(selectionTag.gameObject);
		}	
	}
	private void ClearMoveBeacons()
	{
		RTSMoveCommandBeacon[] moveCommandBeacons = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
		foreach (RTSMoveCommandBeacon moveCommandBeacon in moveCommandBeacons)
		{
			Destroy(moveCommandBeacon.gameObject);
		}
	}
	
	
	
	private void PlantAttackTargetBeacon(RTSUnit newSubject, Vector3 location)
	{	
		
		//raise that position up by two
		location += new Vector3(0,2,0);
		// Plants only when the prefab is set, the unit does not carry the commander's tag,
		// commander.IsEnemy accepts it and it has no attack beacon yet.
		if (attackTargetCommandBeacon != null && newSubject.tag != commander.unitTag && commander.IsEnemy(newSubject) && newSubject.GetComponent<RTSUnit>().attackTargetCommandBeacon==null)
		{
			GameObject newAttackTargetCommandBeacon = (GameObject) Instantiate(attackTargetCommandBeacon, location, transform.rotation);
			RTSAttackTargetCommandBeacon rtsats = newAttackTargetCommandBeacon.GetComponent<RTSAttackTargetCommandBeacon>();
			RTSCommandBeacon rtscc = newAttackTargetCommandBeacon.GetComponent<RTSCommandBeacon>();
			rtscc.subject = newSubject;
			rtscc.unitTag = newSubject.tag;
			newSubject.GetComponent<RTSUnit>().attackTargetCommandBeacon = newAttackTargetCommandBeacon;
			rtscc.plantCounter = 32000000;//so this command beacon never gets garbage collected
			
			if (commander != null)
			{
				rtscc.commander = commander;
			}
		}
	}
	
	private void KillAttackTargetBeacon(GameObject subject)
	{
		// Scans every attack beacon in the scene and removes each whose subject is this unit.
		RTSAttackTargetCommandBeacon[] attackTargetBeacons = FindObjectsOfType(typeof(RTSAttackTargetCommandBeacon)) as RTSAttackTargetCommandBeacon[];
		foreach (RTSAttackTargetCommandBeacon attackTargetBeacon in attackTargetBeacons)
		{
			if (attackTargetBeacon.GetComponent<RTSCommandBeacon>().subject == subject.GetComponent<RTSUnit>())
			{
				Destroy(attackTargetBeacon.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Returns null when there is no prefab or the spot is too close. From prevPlantPoint (0,0,0),
	/// location (1,0,1) gives 2 ≤ 2.5 and plants nothing, while (2,0,0) gives 4 and plants.
	/// </summary>
	public GameObject PlantMoveBeacon(int searchMode, Vector3 location)
	{
		if (moveCommandBeacon != null)
		{
			float distance = (prevPlantPoint-location).sqrMagnitude;
			
			if (distance>proximityLimit)
			{
				GameObject newMoveCommandBeacon = (GameObject) Instantiate(moveCommandBeacon, location, transform.rotation);
				
				//THIS BLOCK CONTROLS THE COUNTDOWN TIMER
				//IF SWITCH IS ACTIVE, tha object will destroy itself after a certain count of seconds
				//WHEN SWITCH IS INACTIVE, the object is guarunteed to survive through the lifetime of a sfx
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().countdownSwitch = true;
				//END OF COUNTDOWN TIMER BLOCK
				
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().searchMode = searchMode;
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().unitTag = commander.unitTag;
				newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>().searchMode = searchMode;
				
				prevPlantPoint = location;
				
				plantCounter++;
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().plantCounter=plantCounter;
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().cursor = this;
				if (commander != null)
				{
					newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().commander = commander;
					newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>().commander = commander;
				}
				return newMoveCommandBeacon;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Unlike PlantMoveBeacon, this has no distance check and sets no countdownSwitch or unitTag.
	/// </summary>
	private void PlantMoveBeaconUnrestricted(int searchMode, Vector3 location)
	{
		if (moveCommandBeacon != null)
		{
			GameObject newMoveCommandBeacon = (GameObject) Instantiate(moveCommandBeacon, location, transform.rotation);
			
			newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().searchMode = searchMode;
			newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>().searchMode = searchMode;
			
			prevPlantPoint = transform.position;
			plantCounter++;
			newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().plantCounter=plantCounter;
			newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().cursor = this;
			
			if (commander != null)
			{
				newMoveCommandBeacon.GetComponent<RTSCommandBeacon>().commander = commander;
				newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>().commander = commander;
			}
		}
	}

	/// <summary>
	/// Binds a beacon to one unit in Waiting mode with findSubjectSwitch off. It has no distance
	/// check and is not added to beaconList.
	/// </summary>
	private void PlantMoveBeaconSpecific(RTSUnit newSubject, Vector3 location)
	{
		
		if (moveCommandBeacon != null)
		{
			GameObject newMoveCommandBeacon = (GameObject) Instantiate(moveCommandBeacon, location, transform.rotation);
			RTSCommandBeacon rtscc =  newMoveCommandBeacon.GetComponent<RTSCommandBeacon>();
			RTSMoveCommandBeacon rtsmcb = newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>();
			
			if (commander != null)
			{
				rtscc.commander = commander;
				rtsmcb.commander = commander;
			}
			
			prevPlantPoint = transform.position;
			
			plantCounter++;
			rtscc.cursor = this;
			rtscc.searchMode = (int)SearchModes.Waiting;
			rtscc.plantCounter=plantCounter;
			rtscc.subject = newSubject;
			rtsmcb.subject = newSubject;
			rtsmcb.findSubjectSwitch = false;
		}
	}
	
	private void DelistDeadSelections()
	{
		ArrayList toReturn = new ArrayList();
		while(selectedUnits.Count>0)
		{
			// Unity's overloaded null test treats destroyed objects as null, so dead units drop
			// out while the surviving ones keep their order in the same list object.
			UnityEngine.Object deleteMe = selectedUnits[0] as UnityEngine.Object;
			if (deleteMe != null)
			{
				toReturn.Add(selectedUnits[0]);
			}
			selectedUnits.RemoveAt(0);
			
		}
		selectedUnits.AddRange(toReturn);
	}
	
	public void DelistDeadBeacons()
	{
		ArrayList toReturn = new ArrayList();
		{
			while(beaconList.Count>0)
			{
				GameObject deleteMe = (GameObject)beaconList[0];
				if (deleteMe != null)
				{
					toReturn.Add(beaconList[0]);
				}
				beaconList.RemoveAt(0);
				
			}
			// Replaces the list object, unlike DelistDeadSelections, which refills the existing
			// one.
			beaconList = toReturn;
		}
	}
	
	private void PlantMoveBeaconSpecific(ArrayList customCandidateList, int searchMode, Vector3 location)
	{
		
		// Distance is measured to the cursor's current position; the callers pass that same
		// position as location.
		float distance = (prevPlantPoint-transform.position).sqrMagnitude;
		
		
		if (moveCommandBeacon != null&&distance>proximityLimit)
		{
			Debug.Log ("Planting NavBeacons For Specific Target and Candidate List");
			//First we need to delist any Dead Beacons to make space free for other units
			DelistDeadBeacons();
			DelistDeadSelections();
			if (commander != null)
			{
				commander.selectedUnits = selectedUnits;
			}
			
			// While there are fewer live beacons than live selected units, a new searching beacon
			// is made. For example, with 3 selected units the fourth plant reuses a beacon
			// instead.
			if(beaconList.Count<selectedUnits.Count)
			{
				
				
				GameObject newMoveCommandBeacon = (GameObject) Instantiate(moveCommandBeacon, location, transform.rotation);
				RTSCommandBeacon rtscc =  newMoveCommandBeacon.GetComponent<RTSCommandBeacon>();
				RTSMoveCommandBeacon rtsmcb = newMoveCommandBeacon.GetComponent<RTSMoveCommandBeacon>();
				
				beaconList.Add(newMoveCommandBeacon);
				if (commander != null)
				{
					rtscc.commander = commander;
					rtsmcb.commander = commander;
				}
			
			prevPlantPoint = transform.position;
			
			plantCounter++;
				rtscc.cursor = this;
				rtscc.plantCounter=plantCounter;
				rtscc.searchMode = searchMode;
				rtsmcb.searchMode = searchMode;
				rtsmcb.findSubjectSwitch = true;
			}
			else if(beaconList.Count>0)
			{
				
				Debug.Log("BeaconlistCount"+beaconList.Count);
				GameObject newSpawner = (GameObject)beaconList[0];
				// The beacon that findLowestPlantCount returns from beaconList is moved, given the
				// newest counter value and told to SummonSubject.
				newSpawner = newSpawner.GetComponent<RTSCommandBeacon>().findLowestPlantCount(beaconList);
				
				
				if (newSpawner != null)
				{
					newSpawner.transform.position = location;
					RTSCommandBeacon rtsccNEW =  newSpawner.GetComponent<RTSCommandBeacon>();
					RTSMoveCommandBeacon rtsmcbNEW = newSpawner.GetComponent<RTSMoveCommandBeacon>();
					plantCounter++;
					rtsccNEW.plantCounter=plantCounter;
					rtsmcbNEW.SendMessage("SummonSubject");
					
					prevPlantPoint = transform.position;
					
				}
				
			}
		}
	}
	
	void OnGUI()
	{
		if (Input.GetKey(selectionModeKey)&&selectionBoxMode)
		{
			int guiAdjust = 7;
			// GUI space has a top-left origin, so y is flipped with Screen.height. The box is
			// padded 7 pixels up and left, and it runs from the press corner to the current mouse
			// position.
			GUI.Box(new Rect(mousedownScreenX-guiAdjust,Screen.height-mousedownScreenY-guiAdjust,Input.mousePosition.x-mousedownScreenX+guiAdjust,mousedownScreenY-Input.mousePosition.y+guiAdjust),string.Empty);
		}
	}
	
	/// <summary>
	/// Beacons hold a cursor reference, so these expose the shared counter that orders every plant.
	/// </summary>
	public void incrementPlantCounter()
	{
		plantCounter++;
	}
	
	public int getPlantCounter()
	{
		return plantCounter;
	}

}
