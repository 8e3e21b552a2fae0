/*
 * Drives an RTS-style hero cursor: each frame it aims a ray from the main camera through the
 * mouse, or along paintGun's forward axis, and while commandKeyA is held it either moves to the
 * terrain point or casts the skill prefab chosen by actionModeA there. WASD offsets the cursor
 * from the anchor unit by up to anchorDistanceLimit, turned by the cursor's camera-aligned yaw.
 * The action mode indexes the actionObj arrays, and the cooldown arrays run parallel to them.
 * Start must allocate those clocks before Update casts, and the single cursor object is shared by
 * all three command keys.
 */
using UnityEngine;

public class HeroCursor_old : MonoBehaviour 
{
    public GameObject paintGun = null;
    public Transform anchor = null;
    public GameObject defaultCursor;
    public GameObject cursor;

    public LayerMask terrainMask = 1 << 9;
    public LayerMask unitMask = 1 << 8;
    public LayerMask inWorldGuiMask = 1 << 10;
    public LayerMask commandBeaconMask = 1 << 11;
    public float raycastLength = 750;
    public float anchorDistanceLimit = 3;

    public KeyCode commandKeyA = KeyCode.Mouse0;
    public KeyCode commandKeyB = KeyCode.Mouse1;
    public KeyCode commandKeyC = KeyCode.Mouse2;

    /// <summary>
    /// Action modes index the matching actionObj array; -1 selects no skill, so holding the command
    /// key moves the cursor to the terrain hit instead of casting.
    /// </summary>
    public int actionModeA = -1;
    public int actionModeB = -1;
    public int actionModeC = -1;

    /// <summary>
    /// When set, releasing the key drops an active skill mode back to -1.
    /// </summary>
    public bool actionModeAutoresetA = true;
    public bool actionModeAutoresetB = false;
    public bool actionModeAutoresetC = false;

    public GameObject[] actionObjA;
    public GameObject[] actionObjB;
    public GameObject[] actionObjC;

    /// <summary>
    /// Mode from the previous ChangeActionModeA call, compared against the new mode to decide
    /// whether the skill cursor is replaced.
    /// </summary>
    public int prevActionModeA = -1;
    public int prevActionModeB = -1;
    public int prevActionModeC = -1;

    private Transform qacTransform = null;

    /// <summary>
    /// A switch arms a cast; the prev copies record the switch after the last CastPower so that a
    /// non-continuous skill fires once per press.
    /// </summary>
    bool actionASwitch = false;
    bool actionBSwitch = false;
    bool actionCSwitch = false;
    bool continuousCast = false;

    bool prevActionASwitch = false;
    bool prevActionBSwitch = false;
    bool prevActionCSwitch = false;

    /// <summary>
    /// Seconds left before each skill in the matching actionObj array can fire again; stays null
    /// when that array is empty.
    /// </summary>
    float[] cooldownClockA;
    float[] cooldownClockB;
    float[] cooldownClockC;

    // Use this for initialization
    void Start () 
    {
        qacTransform = transform;
        
        if(anchor != null) 
        {
            qacTransform.position = anchor.position;
        }

        InitialiseCooldownClocks();
    }

    void InitialiseCooldownClocks( )
    {
        InitialiseCooldownClocks(ref actionObjA, ref cooldownClockA);
        InitialiseCooldownClocks(ref actionObjB, ref cooldownClockB);
        InitialiseCooldownClocks(ref actionObjC, ref cooldownClockC);
    }

    /// <summary>
    /// Leaves cooldownClock null for an empty array, and CooldownCountdown skips null clocks.
    /// </summary>
    void InitialiseCooldownClocks(ref GameObject[] actionObj, ref float[] cooldownClock)
    {
        if (actionObj.Length > 0)
        {
            cooldownClock = new float[actionObj.Length];

            for (int i = 0; i < actionObj.Length; i++)
            {
                cooldownClock[i] = 0;
            }
        }
    }

    // Update is called once per frame
    void Update () 
    {
        // Input runs before the countdown, so a clock restarted by a cast this frame is already
        // reduced by this frame's deltaTime.
        CheckInput();
        CooldownCountdown();
   	}

    void ChangeActionModeA(int newMode)
    {
        actionModeA = newMode;

        // Only a spawned skill cursor is destroyed on a mode change; the default cursor is kept.
        if(prevActionModeA != actionModeA && cursor != defaultCursor)
        {          
            Destroy(cursor);
           
        }

        RTSUnitSkill unitSkill = actionObjA[actionModeA].GetComponent<RTSUnitSkill>();

        // castOnSelect skills fire at the terrain point under the aim ray as soon as they are
        // selected, without waiting for a click.
        if (unitSkill.castOnSelect)
        {
            actionASwitch = true;
            Ray ray;
            Debug.Log(unitSkill.cursor);

            if(paintGun == null)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {
                ray = new Ray(paintGun.transform.position, paintGun.transform.forward);
            }

            RaycastHit hit;

            if (anchor != null && Physics.Raycast(ray, out hit, raycastLength, terrainMask.value))
            {
                CastPower(ref cooldownClockA, ref actionObjA, ref actionModeA, ref actionASwitch, ref prevActionASwitch, hit.point);
            }
        }

        if (unitSkill.cursor != null && cursor == null)
        {
            cursor = (GameObject)GameObject.Instantiate(unitSkill.cursor, transform.position, transform.rotation);
        }

        prevActionModeA = actionModeA;
    }

    /// <summary>
    /// Fires actionObj[actionMode] at spawnPoint when its clock is at or below zero and
    /// actionSwitch is set, then restarts the clock from the skill's cooldown. For a skill without
    /// continuousCast, a switch still set from the previous call is cleared first: with the key
    /// held, the first call (prev false) spawns and records prev true, so the next call clears the
    /// switch and nothing more spawns until it is rearmed. Continuous skills fire every time the
    /// clock runs out.
    /// </summary>
    void CastPower(ref float[] cooldownClock, ref GameObject[] actionObj, ref int actionMode, 
        ref bool actionSwitch, ref bool prevActionSwitch, Vector3 spawnPoint)
    {      
        GameObject unitGO = actionObj[actionMode];

        RTSUnitSkill unitSkill = unitGO.GetComponent<RTSUnitSkill>();

        if (unitSkill != null)
        {
            continuousCast = unitSkill.continuousCast;

            if (prevActionSwitch == true && continuousCast == false)
            {
                actionSwitch = false;
            }

            if (cooldownClock[actionMode] <= 0)
            {
                if (actionSwitch == true)
                {
                    unitGO = (GameObject)GameObject.Instantiate(actionObj[actionMode],
                        spawnPoint, transform.rotation);

                    // The spawned copy, not the prefab, receives the anchor as its caster.
                    unitGO.GetComponent<RTSUnitSkill>().caster = anchor.gameObject;

                    cooldownClock[actionMode] = unitSkill.cooldown;
                }
            }


           
        }

        prevActionSwitch = actionSwitch;
    }

    void CheckMouseClicks()
    {
        Ray ray;

        if (paintGun == null)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            ray = new Ray(paintGun.transform.position, paintGun.transform.forward);
        }
        RaycastHit hit;

        // In-world GUI takes priority: the cursor is parked at the origin and no terrain action
        // runs this frame.
        if (Physics.Raycast(ray, out hit, raycastLength, inWorldGuiMask.value))
        {
            transform.position = Vector3.zero;
            return;
        }

        if (Physics.Raycast(ray, out hit, raycastLength, terrainMask.value))
        {
            if (Input.GetKey(commandKeyA))
            {
                switch (actionModeA)
                {
                    // Mode -1 is movement: the cursor follows the held click across the terrain.
                    case -1:
                        transform.position = hit.point;
                        break;
                    default:                        
                        if (anchor != null)
                        {
                            // A fresh press rearms the one-shot state so a non-continuous skill
                            // can fire again.
                            if (Input.GetKeyDown(commandKeyA))
                            {
                                actionASwitch = true;
                                prevActionASwitch = false;
                            }
                            CastPower(ref cooldownClockA, ref actionObjA, ref actionModeA, ref actionASwitch, ref prevActionASwitch, hit.point);
                        }
                        break;
                }
            }

                                
            // The skill cursor tracks the terrain point whether or not a key is held.
            if (cursor != null)
            {
                cursor.transform.position = hit.point;
            }
        }
    }

    void CheckKeyReleases()
    {
        CheckKeyReleases(ref commandKeyA, ref actionModeA, ref actionASwitch, ref actionModeAutoresetA);
        CheckKeyReleases(ref commandKeyB, ref actionModeB, ref actionBSwitch, ref actionModeAutoresetB);
        CheckKeyReleases(ref commandKeyC, ref actionModeC, ref actionCSwitch, ref actionModeAutoresetC);
    }

    /// <summary>
    /// On release, an auto-reset key drops an armed skill mode to -1, the switch is cleared, and a
    /// spawned cursor is destroyed and replaced by defaultCursor; because cursor is shared,
    /// releasing any of the three keys does this.
    /// </summary>
    void CheckKeyReleases(ref KeyCode commandKey, ref int actionMode, ref bool actionSwitch, 
        ref bool actionModeAutoReset)
    {
        if (Input.GetKeyUp(commandKey))
        {
            if (actionModeAutoReset)
            {
                if (actionSwitch && actionMode != -1)
                {
                    actionMode = -1;

                }
            }

            if (actionSwitch)
            {
                actionSwitch = false;
            }

            if (cursor != null && cursor != defaultCursor)
            {
                Destroy(cursor);

                cursor = defaultCursor;
            }
        }
    }

    void CheckInput()
    {
        CheckMouseClicks();
        CheckKeyReleases();

        if (anchor != null)
        {
            Vector3 move = Vector3.zero;
		
		    if (Input.GetKey("w"))
            {
                move += new Vector3(0, 0, anchorDistanceLimit);
            }
			
		    if (Input.GetKey("s"))
            {
                move += new Vector3(0, 0, -anchorDistanceLimit);
            }
			
			if (Input.GetKey("a"))
            {
                move += new Vector3(-anchorDistanceLimit, 0, 0);
            }
			
			if (Input.GetKey("d"))
            {
                move += new Vector3(anchorDistanceLimit, 0, 0);
            }

            // With no movement keys or mouse buttons held, the cursor snaps back onto the anchor
            // and the agent's destination is set to the anchor's own position, so it stops where
            // it stands.
            if(!Input.GetKey("w") && !Input.GetKey("a") && !Input.GetKey("s") && !Input.GetKey("d")
                && !Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1) && !Input.GetKey(KeyCode.Mouse2))
            {
                if (anchor.GetComponent<NavMeshAgent>() != null)
                {
                    qacTransform.position = anchor.transform.position;

                    anchor.GetComponent<NavMeshAgent>().destination = qacTransform.position;
                }
            }

            Quaternion camRot = Camera.mainCamera.transform.rotation;

            // Clamping keeps diagonals within the limit: W plus D with a limit of 3 gives (3, 0,
            // 3), length about 4.24, scaled to about (2.12, 0, 2.12).
            move = Vector3.ClampMagnitude(move, anchorDistanceLimit);
            // The offset is turned by the rotation assigned on the previous frame, since this
            // frame's camera-based rotation is set only after this line.
            move = transform.rotation * move;

            // Only the y and w components of the camera quaternion are kept, so the cursor turns
            // about the vertical axis with no pitch or roll.
            transform.rotation = new Quaternion(0, camRot.y, 0, camRot.w);

            

            // A zero offset leaves the cursor where mouse input or the idle snap put it.
            if (move != Vector3.zero)
            {
                qacTransform.position = anchor.transform.position + move;
            }

            
        }
        

    }

    void CooldownCountdown()
    {
        CooldownCountdown(ref cooldownClockA);
        CooldownCountdown(ref cooldownClockB);
        CooldownCountdown(ref cooldownClockC);
    }

    /// <summary>
    /// Positive clocks lose deltaTime each frame and may end slightly below zero, which CastPower
    /// treats as ready.
    /// </summary>
    void CooldownCountdown(ref float[] cooldownClock)
    {
        if (cooldownClock != null)
        {
            for (int i = 0; i < cooldownClock.Length; i++)
            {
                if (cooldownClock[i] > 0)
                {
                    cooldownClock[i] -= Time.deltaTime;
                }
            }
        }
    }

   
}
