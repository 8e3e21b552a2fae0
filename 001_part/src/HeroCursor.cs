/*
 * Turns mouse, keyboard and raycast input into cursor, selection and command actions for one hero
 * unit. Each frame Update calls CheckInput, which runs box selection (only while no command beacon
 * is armed), then click handling, then key-release resets, then WASD cursor offsetting around the
 * hero anchor. ChangeActionMode arms a command slot by spawning a beacon prefab that follows the
 * cursor as heroData.currentCommandBeacon until a click commits it. The methods share the armed
 * beacon, the per-slot actionModes and actionSwitches, the press and release screen coordinates,
 * wasdMode and the in-world GUI timer, so the order of steps in CheckInput matters.
 */
using UnityEngine;
using System.Collections;

public class HeroCursor : MonoBehaviour
{
	[System.Serializable]
	public class UnitDetection
	{
		public GameObject paintGun;
		public Camera HUDCam;
		/// <summary>
		/// Each default mask is a single bit, so 1 &lt;&lt; 8 (256) selects layer 8 only; the four
		/// masks follow the same pattern for layers 8 to 11.
		/// </summary>
		public LayerMask unitMask = 1 << 8;
		public LayerMask terrainMask = 1 << 9;
		public LayerMask inWorldGuiMask = 1 << 10;
		public LayerMask commandBeaconMask = 1 << 11;
		/// <summary>
		/// Maximum distance, in world units, for every raycast this component casts, including the
		/// downward terrain-hugging ray.
		/// </summary>
		public float raycastLength = 1750;
	}
	
	[System.Serializable]
	public class HeroData
	{
		public Transform anchor;
		public RTSUnitCommander minionCommander;
		public GameObject currentCommandBeacon;
		public GameObject attackTargetCommandBeacon;
		public GameObject selectionTag;
		public GameObject mapPingFX;
		/// <summary>
		/// Offset length used by WASD: each pressed key adds this much on one axis, and the sum is
		/// clamped back to this length.
		/// </summary>
		public float anchorDistanceLimit = 3.0f;
	}
	
	[System.Serializable]
	public class InputParameters
	{
		public bool disableMouseMove;
		public bool hotKeyMode;
		
		public GameObject[] actionObjA;
		public GameObject[] actionObjB;
		public GameObject[] actionObjC;
		
		/// <summary>
		/// Screen-pixel distance between the press point and the current mouse position above which
		/// a press counts as a box drag rather than a click.
		/// </summary>
		public float mouseMoveDistanceThreshold = 1;
		
		/// <summary>
		/// Index 0, 1 and 2 pair with commandKeyA, B and C and with actionObjA, B and C; Initialise
		/// sets every entry to -1, meaning no action chosen.
		/// </summary>
		public int[] actionModes = new int[3]; // 3 = A,B,C
		[HideInInspector]
		public int[] defaultActionModes = new int[3];
		/// <summary>
		/// True while the slot's beacon has been spawned, which stops SpawnCursor from spawning a
		/// second one for that slot.
		/// </summary>
		public bool[] actionSwitches = new bool[3];
		
		public KeyCode mouseMoveKey = KeyCode.Mouse0;
		public KeyCode selectionBoxKey = KeyCode.Mouse0;
		public KeyCode commandKeyA = KeyCode.Mouse0;
		public KeyCode commandKeyB = KeyCode.Mouse1;
		public KeyCode commandKeyC = KeyCode.Mouse2;
	}
	
	public UnitDetection unitDetection = new UnitDetection();
	public HeroData heroData = new HeroData();
	public InputParameters inputParameters = new InputParameters();
	
	public Transform qacTransform;
	public RTSUnitSkillCaster qacCaster;
	public RTSUnitCommander qacCommander;
	public RTSUnit qacRTSUAnchor;
	
	/// <summary>
	/// Seconds that inWorldGUI stays true after the GUI ray stops hitting, counted down in
	/// inWorldGUICountdown.
	/// </summary>
	private float inWorldGUIDelay = 0.015f;
	private bool inWorldGUI;
	private float inWorldGUIClock;
	private bool terrainHover;
	
	private float mouseMoveUrge;
	private float mouseMoveUrgeThreshold = 0.05f;
	
	/// <summary>
	/// Set once a click has been used by an action or an attack, so the same release does not also
	/// trigger a click-move.
	/// </summary>
	private bool moveClickSwitch;
	
	private bool selectionBoxMode;
	
	public ArrayList selectedUnits;
	
	/// <summary>
	/// -1 marks that no press is being tracked; ManageSelectionBox resets all four to -1 after a
	/// box selection.
	/// </summary>
	private int mousedownScreenX = -1;
	private int mousedownScreenY = -1;
	private int mouseupScreenX = -1;
	private int mouseupScreenY = -1;
	
	/// <summary>
	/// Last camera pose, sampled only while the middle mouse button is up; camRot sets the cursor's
	/// heading for WASD movement.
	/// </summary>
	private Vector3 camPos;
	private Quaternion camRot;
	
	private bool mouseMove;
	
	/* END VARIABLE SET */
	
	private bool wasdMode = true;
	
	public void ChangeActionMode(int commandKey, int actionMode)
	{
		// The mode is stored even when nothing spawns, so CheckMouseClicks still sees the slot as
		// armed.
		inputParameters.actionModes[commandKey] = actionMode;
		// GetCooldownClock returns -1 when no skill can be found, which also passes this check;
		// for example, with no anchor the beacon is spawned without a cooldown test.
		if(inputParameters.actionSwitches[commandKey] == false && GetCooldownClock(commandKey, actionMode) <= 0)
		{
			
			GameObject[] actionObjs = inputParameters.actionObjA;
			switch(commandKey)
			{
			case 0: actionObjs = inputParameters.actionObjA; break;
			case 1: actionObjs = inputParameters.actionObjB; break;
			case 2: actionObjs = inputParameters.actionObjC; break;
			}
			// Passing the switch by reference lets SpawnCursor set actionSwitches[commandKey] to
			// true once its beacon exists.
			SpawnCursor(ref actionObjs, ref inputParameters.actionModes[commandKey], ref inputParameters.actionSwitches[commandKey]);
		}
	}
	
	/// <summary>
	/// Looks up the skill beacon on the slot's prefab and asks the anchor's caster for its
	/// remaining cooldown; any exception, such as indexing with actionMode -1, is swallowed and -1
	/// is returned.
	/// </summary>
	public float GetCooldownClock(int commandKey, int actionMode)
	{
		if(heroData.anchor != null)
			try
		{
			RTSUnitSkillCaster caster = heroData.anchor.GetComponent<RTSUnitSkillCaster>();
			RTSUnitSkillBeacon skillBeacon = null;
			if (GetActionObjectArray (commandKey) != null) {
				skillBeacon = GetActionObjectArray (commandKey) [actionMode].GetComponent<RTSUnitSkillBeacon> ();
			}
			if(skillBeacon != null && caster != null)
			{
				return caster.GetCooldownClock(skillBeacon.skill.name);
			}
		}
		catch{}
		return -1;
	}
	
	/// <summary>
	/// Returns true only when the slot's prefab has a skill beacon with a skill whose castingCost
	/// is at most the caster's mana; it has no exception handling, so actionMode must be a valid
	/// index into the slot's array.
	/// </summary>
	public bool EnoughEnergy(int commandKey, int actionMode)
	{
		if(heroData.anchor != null)
		{
			RTSUnitSkillCaster caster = heroData.anchor.GetComponent<RTSUnitSkillCaster>();
			RTSUnitSkillBeacon skillBeacon = null;
			if (GetActionObjectArray (commandKey) != null) {
				skillBeacon = GetActionObjectArray (commandKey) [actionMode].GetComponent<RTSUnitSkillBeacon> ();
			}
			if(skillBeacon != null && skillBeacon.skill != null && skillBeacon.skill.castingCost <= caster.mana)
			{
				return true;
			}
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup as GetCooldownClock but without the try/catch, so an out-of-range actionMode
	/// throws to the caller.
	/// </summary>
	public float GetCooldown(int commandKey, int actionMode)
	{
		if(heroData.anchor != null)
		{
			RTSUnitSkillCaster caster = heroData.anchor.GetComponent<RTSUnitSkillCaster>();
			RTSUnitSkillBeacon skillBeacon = null;
			if (GetActionObjectArray (commandKey) != null) {
				skillBeacon = GetActionObjectArray (commandKey) [actionMode].GetComponent<RTSUnitSkillBeacon> ();
			}
			if(skillBeacon != null)
			{
				return caster.GetCooldownClock(skillBeacon.skill.name);
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Maps slot 0, 1 or 2 to its action array; any other key yields null, which the callers treat
	/// as no skill.
	/// </summary>
	private GameObject[] GetActionObjectArray(int commandKey)
	{
		switch (commandKey) {
		case 0: return inputParameters.actionObjA;
		case 1: return inputParameters.actionObjB;
		case 2: return inputParameters.actionObjC;
		}
		return null;
	}
	
	// Use this for initialization
	void Start ()
	{
		qacTransform = transform;
		
		selectedUnits = new ArrayList();
		
		if(heroData.anchor != null)
		{
			// Starts the cursor on the hero and gives the hero's RTSUnit a back-reference to this
			// cursor object.
			qacTransform.position = heroData.anchor.position;
			
			qacCaster = heroData.anchor.GetComponent<RTSUnitSkillCaster>();
			qacRTSUAnchor = heroData.anchor.GetComponent<RTSUnit>();
			qacRTSUAnchor.heroCursor = this.gameObject;
		}
		
		// Runs after the anchor setup and replaces whatever slot arrays the inspector held.
		Initialise();
		
		// override what's in the inspector if you can
		Camera tmpHUDCam = null;
		
		// A camera on an object tagged HUDCam takes priority over the inspector value; without one
		// the inspector value stays.
		if(GameObject.FindGameObjectWithTag("HUDCam") != null)
		{
			tmpHUDCam = GameObject.FindGameObjectWithTag("HUDCam").camera;
		}
		
		if(tmpHUDCam != null)
		{
			unitDetection.HUDCam = tmpHUDCam;
		}
	}
	
	private void Initialise()
	{
		// The arrays are rebuilt with length 3, so the loops below always cover exactly the three
		// command slots.
		inputParameters.actionModes = new int[3];
		inputParameters.defaultActionModes = new int[3];
		inputParameters.actionSwitches = new bool[3];
		
		for(int i=0; i<inputParameters.actionModes.Length; i++)
		{
			inputParameters.actionModes[i] = -1;
			inputParameters.defaultActionModes[i] = -1;
		}
		
		for(int i=0; i<inputParameters.actionSwitches.Length; i++)
		{
			inputParameters.actionSwitches[i] = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckInput();
	}
	
	/// <summary>
	/// Casts a ray from the HUD camera, or the main camera if none is set, to learn whether the
	/// mouse is over in-world GUI. It then replaces any existing beacon with a new instance of
	/// actionObj[actionMode], and the instantiated prefab must carry an RTSCommandBeacon.
	/// </summary>
	private void SpawnCursor(ref GameObject[] actionObj, ref int actionMode, ref bool actionSwitch)
	{
		Ray guiDetectionRay;
		if(unitDetection.HUDCam != null)
		{
			guiDetectionRay = unitDetection.HUDCam.ScreenPointToRay(Input.mousePosition);
		}
		else
		{
			guiDetectionRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		RaycastHit guiDetectHit;
		inWorldGUI = Physics.Raycast(guiDetectionRay, out guiDetectHit, unitDetection.raycastLength, unitDetection.inWorldGuiMask.value);
		
		// spawn new command beacon if switch is not set
		if(actionSwitch == false)
		{
			
			if(heroData.currentCommandBeacon != null)
			{
				Destroy(heroData.currentCommandBeacon);
			}
			
			Vector3 spawnLoc;
			// The beacon appears on the terrain under the mouse, lifted 0.01 units; over GUI or
			// off terrain it appears at the cursor's own position.
			if(Physics.Raycast(guiDetectionRay, out guiDetectHit, unitDetection.raycastLength, unitDetection.terrainMask.value) && !inWorldGUI)
			{
				spawnLoc = guiDetectHit.point + new Vector3(0, 0.01f, 0);
			}
			else
			{
				spawnLoc = transform.position;
			}
			// keeping beacon reference, this is our cursor!
			heroData.currentCommandBeacon = (GameObject)Instantiate(actionObj[actionMode], spawnLoc, transform.rotation);
			
			RTSCommandBeacon commandBeaconScript = heroData.currentCommandBeacon.GetComponent<RTSCommandBeacon>();
			// With its countdown off, the beacon stays alive as the cursor until a click in
			// CheckMouseClicks turns the countdown on.
			commandBeaconScript.countdownSwitch = false;
			
			actionSwitch = true;
			RTSUnitSkillBeacon sBScript = commandBeaconScript.GetComponent<RTSUnitSkillBeacon>();
			if(sBScript != null)
			{
				// Skills flagged castOnSelect start counting down at once instead of waiting for a
				// click, unless the mouse is over in-world GUI.
				if(sBScript.skill.castOnSelect && !inWorldGUI)
				{
					sBScript.countdownSwitch = true;
				}
				
				commandBeaconScript.subject = qacRTSUAnchor;
				sBScript.subject = qacRTSUAnchor;
				
				// wasdMode true hides the cursor renderer in CheckInput and returns the cursor to
				// WASD control.
				wasdMode = true;
			}
			
		}
	}
	
	/// <summary>
	/// Casts a world ray from the main camera, or along the paint gun's forward axis when one is
	/// set, plus a GUI ray from the HUD camera. A GUI hit parks the cursor and beacon; otherwise
	/// the beacon tracks the terrain point, enemy clicks start attacks, and a command-key press
	/// commits an armed beacon.
	/// </summary>
	void CheckMouseClicks()
	{
		Ray detectionRay;
		Ray guiDetectionRay;
		
		if(unitDetection.paintGun == null)
		{
			detectionRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		else
		{
			detectionRay = new Ray(unitDetection.paintGun.transform.position, unitDetection.paintGun.transform.forward);
		}
		
		if(unitDetection.HUDCam == null)
		{
			guiDetectionRay = detectionRay;
		}
		else
		{
			guiDetectionRay = unitDetection.HUDCam.ScreenPointToRay(Input.mousePosition);
		}
		
		RaycastHit guiDetectHit, detectHit, unitHit;
		if(Physics.Raycast(guiDetectionRay, out guiDetectHit, unitDetection.raycastLength, unitDetection.inWorldGuiMask.value) || Physics.Raycast(detectionRay, out detectHit, unitDetection.raycastLength, unitDetection.inWorldGuiMask.value) )
		{
			// Restarting the timer keeps inWorldGUI true for about 0.015 s after the ray leaves
			// the GUI, so a click that ends just off the GUI is not treated as a terrain click.
			inWorldGUIClock = inWorldGUIDelay;
			transform.position = Vector3.zero;
			if(heroData.currentCommandBeacon != null)
			{
				heroData.currentCommandBeacon.transform.position = Vector3.zero;
			}
		}
		else
		{
			if(Physics.Raycast(detectionRay, out detectHit, unitDetection.raycastLength, unitDetection.terrainMask.value))
			{
				terrainHover = true;
			}
			else
			{
				terrainHover = false;
			}
			
			if(inWorldGUIClock > 0.0f)
			{
				inWorldGUI = true;
			}
			else
			{
				inWorldGUI = false;
			}
			
			// reset mouse drag inputs
			if(heroData.currentCommandBeacon != null)
			{
				// While a beacon is armed, press and release points collapse onto the current
				// mouse position, so no selection box can form.
				mousedownScreenX = (int)Input.mousePosition.x;
				mousedownScreenY = (int)Input.mousePosition.y;
				mouseupScreenX = mousedownScreenX;
				mouseupScreenY = mousedownScreenY;
				
				selectionBoxMode = false;
			}
			
			// command beacons will gravitate towards terrain clicks and 3rd party GUI single click commands
			if(terrainHover && !inWorldGUI) //3rd party gui doesn't work, this will be our work around...
			{
				RTSCommandBeacon commandBeaconScript = null;
				if(heroData.currentCommandBeacon != null && terrainHover)
				{
					heroData.currentCommandBeacon.transform.position = detectHit.point + new Vector3(0, 0.01f, 0);
					commandBeaconScript = heroData.currentCommandBeacon.GetComponent<RTSCommandBeacon>();
				}
				
				// raycast to determine current click subject
				if(Physics.Raycast(detectionRay, out unitHit, unitDetection.raycastLength, unitDetection.unitMask.value) && !inWorldGUI)
				{
					// Using the root object means a hit on any child collider resolves to the
					// whole unit.
					GameObject subject = unitHit.collider.transform.root.gameObject;
					RTSUnit sUnit = subject.GetComponent<RTSUnit>();
					if(Input.GetKey(inputParameters.commandKeyA))
					{
						// Clicking the hero itself is ignored.
						if(heroData.anchor != null && heroData.anchor.gameObject != subject)
						{
							if(qacCommander != null)
							{
								if(!qacCommander.IsAlly(subject))
								{
									// attack target
									qacRTSUAnchor.attackTarget = sUnit;
									
									PlantAttackTargetBeacon(sUnit, qacTransform.position);
									
									qacRTSUAnchor.FireWeapon();
									
								}
								else
								{
									qacRTSUAnchor.attackTarget = null;
								}
							}
							
							else
							{
								// When the commander is not cached yet, this click only caches it;
								// the attack happens on a later frame with the key still held.
								qacRTSUAnchor = heroData.anchor.gameObject.GetComponent<RTSUnit>();
								qacCommander = qacRTSUAnchor.commander;
							}
						}
					}
				}
				
				// mouseMove is raised by ManageSelectionBox on a short click release and is used
				// here once to move the cursor to the clicked terrain point.
				if(mouseMove)
				{
					transform.position = detectHit.point;
					mouseMove = false;
				}
				
				if(Input.GetKey(inputParameters.commandKeyA) || Input.GetKey(inputParameters.commandKeyB) || Input.GetKey(inputParameters.commandKeyC))
				{
					// The beacon is committed only if at least one slot has a mode above -1.
					bool tempSw = false;
					for(int i=0; i<inputParameters.actionModes.Length; i++)
					{
						if(inputParameters.actionModes[i] > -1)
						{
							tempSw = true;
							moveClickSwitch = true;
							break;
						}
					}
					
					if(tempSw && commandBeaconScript != null)
					{
						commandBeaconScript.countdownSwitch = true;
						RTSUnitSkillBeacon sSB = commandBeaconScript.GetComponent<RTSUnitSkillBeacon>();
						if(sSB != null && sSB.skill.continuousCast == true)
						{
							// Continuous-cast skills get a tiny deathClock so their beacon ends
							// almost at once after the click.
							sSB.deathClock = 0.001f;
						}
						
						RTSMoveCommandBeacon mCB = commandBeaconScript.GetComponent<RTSMoveCommandBeacon>();
						if(mCB != null)
						{
							// Dropping the reference to a move beacon leaves it planted in the
							// world; on the same frame CheckKeyRelease then sees no beacon and
							// resets the switches and modes.
							heroData.currentCommandBeacon = null;
						}
					}
					
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Runs only while no beacon is armed. It records the press point, decides box versus click by
	/// distance, clears the selection during a drag, raises mouseMove on a short click release, and
	/// on box-key release tags every army unit whose screen position lies inside the box.
	/// </summary>
	void ManageSelectionBox()
	{
		DelistDeadSelections();
		
		// CONDITIONS FOR SPAWNING NEW CLICK HIGHLIGHTER, MOVE BEACON, EXC BEACONS (UPON KEYUP)
		
		if(Input.GetKeyDown(inputParameters.selectionBoxKey) || Input.GetKeyDown(inputParameters.mouseMoveKey))
		{ // potential new click highlighter... begin checking if new one needs to spawn
			//spawn new click indicator
			
			// setup mouse position refrence
			mousedownScreenX = (int)Input.mousePosition.x;
			mousedownScreenY = (int)Input.mousePosition.y;
			
			if(heroData.currentCommandBeacon == null)
			{
				moveClickSwitch = false;
			}
			
		}
		
		if(Input.GetKey(inputParameters.selectionBoxKey) || Input.GetKeyDown(inputParameters.mouseMoveKey))
		{	// is a click highlighter wanting to spawn? keep refreshing upon second key hold to determine how to manage beacons
			
			mouseupScreenX = (int)Input.mousePosition.x;
			mouseupScreenY = (int)Input.mousePosition.y;
			
		}
		
		// The press point is compared with the live mouse position, not the recorded release
		// point; with threshold 1, a press at (100,100) and the mouse at (101,101) gives about
		// 1.41, so box mode is on.
		Vector2 dMTh = new Vector2(mousedownScreenX, mousedownScreenY);
		Vector2 uMTh = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if(Vector2.Distance(dMTh, uMTh) > inputParameters.mouseMoveDistanceThreshold)
		{
			selectionBoxMode = true;
		}
		else
		{
			selectionBoxMode = false;
		}
		
		if(inputParameters.selectionBoxKey != KeyCode.None)
		{
			if(Input.GetKey(inputParameters.selectionBoxKey) && selectionBoxMode)
			{
				// The selection, its selection tags and all command beacons are cleared on every
				// frame of a drag, before the new box is applied on release.
				ClearSelections();
			}
		}
		
		
		// A click-move needs the move key released within the threshold distance and no action or
		// attack having claimed the click.
		if(!moveClickSwitch && Input.GetKeyUp(inputParameters.mouseMoveKey) && Vector2.Distance(dMTh, uMTh) <= inputParameters.mouseMoveDistanceThreshold)
		{
			mouseMove = true;
			
			wasdMode = false;
			
			moveClickSwitch = true;
			
		}
		
		if(inputParameters.selectionBoxKey != KeyCode.None)
		{
			if(heroData.minionCommander != null && Input.GetKeyUp(inputParameters.selectionBoxKey))
			{
				if(selectionBoxMode)
				{
					// The army list is refreshed before testing so newly spawned units can be
					// boxed.
					heroData.minionCommander.ListMyArmy();
					
					foreach(RTSUnit unit in heroData.minionCommander.myArmy)
					{
						
						Vector3 unitPointOnScreen = Camera.mainCamera.WorldToScreenPoint(unit.qacTransform.position);
						
						// The four cases cover every drag direction; for example, dragging from
						// (100,300) to (200,200) selects units with x in 100..200 and y in
						// 200..300 in bottom-up screen coordinates.
						if( ((int)unitPointOnScreen.x >= mousedownScreenX && //right drag
						     (int)unitPointOnScreen.x <= mouseupScreenX &&
						     (int)unitPointOnScreen.y <= mousedownScreenY &&
						     (int)unitPointOnScreen.y >= mouseupScreenY) ||
						   
						   ((int)unitPointOnScreen.x <= mousedownScreenX && //left drag
						    (int)unitPointOnScreen.x >= mouseupScreenX &&
						    (int)unitPointOnScreen.y >= mousedownScreenY &&
						    (int)unitPointOnScreen.y <= mouseupScreenY) ||
						   
						   ((int)unitPointOnScreen.x <= mousedownScreenX && //left up
						    (int)unitPointOnScreen.x >= mouseupScreenX &&
						    (int)unitPointOnScreen.y <= mousedownScreenY &&
						    (int)unitPointOnScreen.y >= mouseupScreenY) ||
						    
						  ((int)unitPointOnScreen.x >= mousedownScreenX && //right up
						   (int)unitPointOnScreen.x <= mouseupScreenX &&
						   (int)unitPointOnScreen.y >= mousedownScreenY &&
						   (int)unitPointOnScreen.y <= mouseupScreenY) )
						{
							Debug.Log("InTheBox: " + unit.name);
							
							PlantSelectionTag(unit);
						}
					}
				}
				
				selectionBoxMode = false;
				
				// Back to the -1 sentinel until the next press.
				mousedownScreenX = -1;
				mousedownScreenY = -1;
				mouseupScreenX = -1;
				mouseupScreenY = -1;
			}
		}
		
	}
	
	void CheckKeyReleases()
	{
		for(int i=0; i<3; i++)
		{
			CheckKeyRelease(i);
		}
	}
	
	/// <summary>
	/// Resets slot state once the beacon is gone and collapses the drag on command-key release; a
	/// key number outside 0..2 falls back to commandKeyA.
	/// </summary>
	void CheckKeyRelease(int commandKey)
	{
		
		KeyCode actionKey = inputParameters.commandKeyA;
		switch(commandKey)
		{
		case 0: actionKey = inputParameters.commandKeyA; break;
		case 1: actionKey = inputParameters.commandKeyB; break;
		case 2: actionKey = inputParameters.commandKeyC; break;
		}
		
		if(heroData.currentCommandBeacon == null)
		{
			// All three switches are cleared on every call while no beacon exists, so releasing
			// one slot frees the others as well.
			inputParameters.actionSwitches[0] = false;
			inputParameters.actionSwitches[1] = false;
			inputParameters.actionSwitches[2] = false;
			
			// reset action mode to default
			inputParameters.actionModes[commandKey] = inputParameters.defaultActionModes[commandKey];
		}
		
		if(Input.GetKeyUp(actionKey))
		{
			
			// no click was registered on keyup
			
			mouseupScreenX = mousedownScreenX;
			mouseupScreenY = mousedownScreenY;
		}
		
	}
	
	/// <summary>
	/// Order matters: selection runs only without a beacon, clicks may null the beacon, and
	/// CheckKeyReleases then resets slots on that same frame.
	/// </summary>
	private void CheckInput()
	{
		if(heroData.currentCommandBeacon == null)
		{
			ManageSelectionBox();
		}
		
		CheckMouseClicks();
		CheckKeyReleases();
		
		// A WASD key returns control to WASD mode, which a click-move in ManageSelectionBox turns
		// off.
		if(Input.GetKey("w") || Input.GetKey("a") || Input.GetKey("s") || Input.GetKey("d"))
		{
			wasdMode = true;
		}
		
		renderer.enabled = !wasdMode;
		if(heroData.anchor != null && wasdMode)
		{
			Vector3 flow = Vector3.zero;
			
			if(Input.GetKey("w"))
			{
				// Keys add per axis and are clamped below; with a limit of 3, W plus D gives
				// (3,0,3), about 4.24 long, clamped to about (2.12,0,2.12).
				flow += new Vector3(0, 0, heroData.anchorDistanceLimit);
			}
			
			if(Input.GetKey("s"))
			{
				flow += new Vector3(0, 0, -heroData.anchorDistanceLimit);
			}
			
			if(Input.GetKey("a"))
			{
				flow += new Vector3(-heroData.anchorDistanceLimit, 0, 0);
			}
			
			if(Input.GetKey("d"))
			{
				flow += new Vector3(heroData.anchorDistanceLimit, 0, 0);
			}
			
			// With no movement or mouse keys held, the cursor snaps to the hero and the agent's
			// destination becomes the hero's own position, so it stops.
			if(!Input.GetKey("w") &&
			   !Input.GetKey("a") &&
			   !Input.GetKey("s") &&
			   !Input.GetKey("d") &&
			   !Input.GetKey(KeyCode.Mouse0) &&
			   !Input.GetKey(KeyCode.Mouse1) &&
			   !Input.GetKey(KeyCode.Mouse2) &&
			   heroData.anchor.GetComponent<NavMeshAgent>() != null)
			{
				qacTransform.position = heroData.anchor.transform.position;
				heroData.anchor.GetComponent<NavMeshAgent>().destination = qacTransform.position;
			}
			
			// While the middle button is held, the saved camera pose stays frozen, so the movement
			// heading does not follow the camera.
			if(!Input.GetMouseButton(2))
			{
				camPos = Camera.mainCamera.transform.position;
				camRot = Camera.mainCamera.transform.rotation;
			}
			
			flow = Vector3.ClampMagnitude(flow, heroData.anchorDistanceLimit);
			// The offset is rotated by the cursor's current rotation, which is the heading set on
			// the previous frame.
			flow = transform.rotation * flow;
			
			// Only camRot's y and w components are kept and x and z are zeroed, so the cursor
			// turns with the camera's heading and not its tilt.
			transform.rotation = new Quaternion(0, camRot.y, 0, camRot.w);
			if(flow != Vector3.zero)
			{
				// With no WASD key held, flow stays zero and the position set above is kept.
				qacTransform.position = heroData.anchor.transform.position + flow;
			}
			
			HugTerrain();
			
		}
		
		inWorldGUICountdown();
		
	}
	
	/// <summary>
	/// Lowers the GUI timer each frame until it is no longer positive; CheckMouseClicks reads it to
	/// set inWorldGUI.
	/// </summary>
	private void inWorldGUICountdown()
	{
		if(inWorldGUIClock > 0)
		{
			inWorldGUIClock -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Casts straight down from the cursor and snaps it to the first terrain hit; if the cursor is
	/// below the terrain nothing is hit and it stays put.
	/// </summary>
	private void HugTerrain()
	{
		Ray terrainHugRay = new Ray(transform.position, Vector3.down);
		RaycastHit terrainHugRayHit;
		if(Physics.Raycast(terrainHugRay, out terrainHugRayHit, unitDetection.raycastLength, unitDetection.terrainMask.value))
		{
			transform.position = terrainHugRayHit.point;
		}
	}
	
	/// <summary>
	/// Marks the click as used so it cannot also become a move, then spawns an attack beacon 2
	/// units above the given location. Spawning needs a commander, a beacon prefab, a target tagged
	/// differently from the commander's units and no attack beacon already on the target.
	/// </summary>
	private void PlantAttackTargetBeacon(RTSUnit newSubject, Vector3 location)
	{
		mouseMove = false;
		moveClickSwitch = true;
		location += new Vector3(0, 2, 0);
		
		if(heroData.anchor != null)
		{
			qacCommander = heroData.anchor.gameObject.GetComponent<RTSUnit>().commander;
		}
		
		if(qacCommander != null && heroData.attackTargetCommandBeacon != null && newSubject.tag != qacCommander.unitTag && newSubject.attackTargetCommandBeacon == null)
		{
			GameObject attBeacon = (GameObject)Instantiate(heroData.attackTargetCommandBeacon, location, transform.rotation);
			RTSAttackTargetCommandBeacon attBScript = attBeacon.GetComponent<RTSAttackTargetCommandBeacon>();
			RTSCommandBeacon attCbScr = attBeacon.GetComponent<RTSCommandBeacon>();
			attCbScr.subject = newSubject;
			attCbScr.unitTag = newSubject.tag;
			// Storing the beacon on the target blocks duplicate attack beacons on later clicks.
			newSubject.GetComponent<RTSUnit>().attackTargetCommandBeacon = attBeacon;
			attCbScr.plantCounter = 32000000;
			if(qacCommander != null)
			{
				attCbScr.commander = qacCommander;
			}
			if(heroData.mapPingFX != null)
			{
				Instantiate(heroData.mapPingFX, newSubject.transform.position, newSubject.transform.rotation);
			}
		}
	}
	
	/// <summary>
	/// Appends without a duplicate check and hands the same ArrayList to the minion commander. The
	/// selection tag follows the unit through SpinFollow, and only when that tag prefab is set is a
	/// pending move beacon turned into the unit's currentPost and destroyed.
	/// </summary>
	public void PlantSelectionTag(RTSUnit unit)
	{
		selectedUnits.Add(unit.gameObject);
		if(heroData.minionCommander != null)
		{
			heroData.minionCommander.selectedUnits = selectedUnits;
		}
		if(heroData.selectionTag != null)
		{
			GameObject selectionbeacon = (GameObject)Instantiate(heroData.selectionTag, transform.position, transform.rotation);
			SpinFollow spinny = selectionbeacon.GetComponent<SpinFollow>();
			spinny.target = unit.gameObject;
			
			if(unit.moveCommandBeacon != null)
			{
				// if unit has a move order beacon when selected, continue the move
				unit.currentPost = unit.moveCommandBeacon.transform.position;
				Destroy(unit.moveCommandBeacon);
				unit.moveCommandBeacon = null;
			}
		}
	}
	
	/// <summary>
	/// Empties both selection lists, then destroys every SpinFollow object in the scene and every
	/// object tagged CommandBeacons.
	/// </summary>
	public void ClearSelections()
	{
		selectedUnits.Clear();
		if(heroData.minionCommander != null)
		{
			heroData.minionCommander.selectedUnits.Clear();
		}
		
		SpinFollow[] swarm = FindObjectsOfType(typeof(SpinFollow)) as SpinFollow[];
		foreach(SpinFollow fly in swarm)
		{
			Destroy(fly.gameObject);
		}
		
		ClearBeacons();
		
	}
	
	private void ClearBeacons()
	{
		GameObject[] beacons = GameObject.FindGameObjectsWithTag("CommandBeacons");
		foreach(GameObject beacon in beacons)
		{
			Destroy(beacon);
		}
	}
	
	/// <summary>
	/// Destroyed Unity objects compare equal to null, so killed units drop out while the order of
	/// the survivors is kept.
	/// </summary>
	private void DelistDeadSelections() //makes sure dead selections are removed upon killings etc!
	{
		ArrayList tmpSel = new ArrayList();
		
		while(selectedUnits.Count > 0)
		{
			if(((GameObject)selectedUnits[0]) != null)
			{
				tmpSel.Add(selectedUnits[0]);
			}
			selectedUnits.RemoveAt(0);
		}
		
		selectedUnits.AddRange(tmpSel);
		
	}
	
	/// <summary>
	/// Draws the drag box only while the box key is held in box mode; GUI space runs top-down, so y
	/// is flipped with Screen.height, and the box is padded by 7 pixels.
	/// </summary>
	void OnGUI ()
	{
		if(inputParameters.selectionBoxKey != KeyCode.None)
		{
			if(Input.GetKey(inputParameters.selectionBoxKey) && selectionBoxMode)
			{
				int strokeMultiplier = 7;
				// make a background box
				GUI.Box(new Rect(mousedownScreenX - strokeMultiplier,Screen.height - mousedownScreenY - strokeMultiplier,mouseupScreenX - mousedownScreenX + strokeMultiplier,mousedownScreenY - mouseupScreenY + strokeMultiplier), string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Stops the hero's agent at the cursor's position, snaps the cursor back to the hero and
	/// restores WASD mode.
	/// </summary>
	private void OnDisable()
	{
		if(heroData.anchor != null)
		{
			wasdMode = true;
			if(heroData.anchor.GetComponent<NavMeshAgent>() != null)
				heroData.anchor.GetComponent<NavMeshAgent>().destination = qacTransform.position;
			qacTransform.position = heroData.anchor.position;
		}
	}
	
}
