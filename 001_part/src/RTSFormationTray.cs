using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RTSUtilities))]
public class RTSFormationTray : MonoBehaviour 
{

	//RTS Formation Tray
	//intended to be used to guide the formation of an RTS squad
	//the type/quantity of units in the squad should be arbitrary, as long as the units altered by the commander are capable of using move command beacons
	
	//dependencies:	RTSUnit.cs
	//				RTSBeaconSpawner.cs
	//				RTSMoveCommandBeacon.cs
	
	enum SearchModes
	{
		Closest = 1, 
		Furthest = 2, 
		Waiting = 3
	};
	
	//the offset from the anchor to the tray
	//the tray will remain relative to the anchor based on this offset
	public Vector3 offset;
	
	//if true, the offset above can be controlled by a local coordinate controller
	//this means WASD keys plus Numpad inputs can move the tray based on a vector relative to the anchor
	public bool wasdMode = false;
	//local maximum distance the tray can be from the anchor
	public float anchorDistanceLimit;

	//the object the tray will remain mostly relative to, even during wasd movement
	public Transform anchor;
	//destroy the tray if the anchor is destroyed
	public bool deleteWithAnchor = false;
	
	//the beacon to spawn upon calling the SpawnBeacons function
	public GameObject moveCommandBeacon;
	
	//the commander alligned with the squad that this formation tray is influencing
	public RTSUnitCommander commander;
	
	public RTSCursor cursor;
	
	//the key to set the position each of our squad is attempting to get to
	public KeyCode setFormationKey = KeyCode.F;
	
	//the key to spawn the new beacons
	public KeyCode spawnKey;
	//if true, beacons can be spawned
	public bool spawnMode;
	//clear other selections when spawning
	public bool clearSelectionsOnSpawn = false;
	//require a release of the spawnKey between spawns
	private bool spawnSwitch = true;
	
	//keys to rotate the formation tray on the Z axis
	public KeyCode rotateClockwise = KeyCode.E;
	public KeyCode rotateCounterClockwise = KeyCode.Q;
	public float rotationSpeed = 25;

	//formation tray will count how many beacons it has spawned
	private int plantCounter;
	
	//qac is shorthand for quickly accessable components
	//compoenents frequenty reference should be stored in these variables for perfromance sake
	private Transform qacTransform;
	private RTSUtilities qacRTSUtilities;
	
	// Use this for initialization
	void Start () 
	{
		//gather needed components
		qacRTSUtilities = GetComponent<RTSUtilities>();
		qacTransform = transform;
		
		//position the formation at the anchor
		if(anchor != null)
		{
			qacTransform.position = anchor.position;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Check for inputs
		CheckInput();
		
		//if deleteWithAnchor is true, destroy this object with it's anchor
		if(deleteWithAnchor && anchor == null)
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	//Gets a list of beacons that are parented to the squad formation tray
	//The units won't respond to beacons that aren't parented so in practice, this should return all beacons that a squad is responding to
	public ArrayList GetAttachedBeacons()
	{
		ArrayList list = new ArrayList();
		foreach(Transform child in transform)
		{
			//get the beacon component on the current child
			RTSBeaconSpawner beaconSpawner = child.gameObject.GetComponent<RTSBeaconSpawner>();
			
			//check if null. beacon spawner is allowed to spawn nothing.
			if(beaconSpawner != null && beaconSpawner.myBeacon != null)
			{
				list.Add(beaconSpawner.myBeacon);
			}
		}
		
		return list;
	}
	
	//checks to see if a RTSMoveCommandBeacon is parented to a Beacon Spawner
	private bool ChildHasBeacon(Transform child)
	{
		//get the beacon component on the current child
		RTSBeaconSpawner beaconSpawner = child.gameObject.GetComponent<RTSBeaconSpawner>();
			
		//check if there is a beacon stored in the spawner
		if(beaconSpawner != null && beaconSpawner.myBeacon != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	//use this function to send the appointed beacon positions to the Commander
	private void SetFormation()
	{
		Debug.Log("SET FORMATION!!");
		
		//if we know who are squad is, and who are cursor is, we can do this
		if(cursor != null && commander != null)
		{
			//grab a list of all move command beacons in the scene
			RTSMoveCommandBeacon[] beacons = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
			int c = 0;
			
			//iterate through the positions in the formation
			foreach(Transform child in transform)
			{
				//skip the beacons of other squads
				while(c < beacons.Length && beacons[c] != null && beacons[c].commander != commander) c++;
				if(c < beacons.Length && beacons[c] != null)
				{
					//set current position
					child.transform.position = beacons[c].transform.position;
					c++;
				}
				//if there are no more beacons to use, stop
				else
				{
					break;
				}
			}
		}
		
		//spawn new beacons
		SpawnBeacons();
	}
	
	//Spawn beacons 
	//children of the tray that have no beacon will get one
	//SpawnBeacons() will only attempt to spawn beacons when the check boolean 'spawnSwitch' is set to true/enabled.
	private void SpawnBeacons()
	{
		//checks to see if the appropriate conditions are correct for spawning beacons
		if(spawnMode && spawnSwitch == true && moveCommandBeacon != null)
		{
			//create an array list to store the list of beacons that already exist with the same tag as the commander
			ArrayList tagBeaconList = new ArrayList();
			
			//if there is in fact a commander present
			if(commander != null)
			{
				//find all move command beacon instances
				RTSMoveCommandBeacon[] beacons = FindObjectsOfType(typeof(RTSMoveCommandBeacon)) as RTSMoveCommandBeacon[];
				
				if(beacons != null)
				{
					//create a new list of beacons that have the same tag as the commander
					tagBeaconList = RTSUtilities.FilterMoveCommandBeaconsByTagArrayList(commander.unitTag, beacons);
				}
			}

			//iterate through the children in the tray
			foreach(Transform child in qacTransform)
			{
				//if the number of already spawned beacons with the same tag as the commander is 0
				if(tagBeaconList.Count == 0)
				{
					//attempt to spawn a new beacon only if current slot does not have a beacon
					if(ChildHasBeacon(child) == false)
					{
						//replant beacons
						SpawnNewBeacon(child);
					}
				}
				//if there are already spawned beacons with the same tag as the commander, use them instead of spawning new beacons
				else
				{
					//attempt to spawn a new beacon only if current slot does not have a beacon
					if(ChildHasBeacon(child) == false)
					{
						//grab the first beacon in the list
						RTSMoveCommandBeacon slaveBeacon = (RTSMoveCommandBeacon)tagBeaconList[0];
						
						//move the beacon to its new parent
						MoveExistingBeacon(slaveBeacon.gameObject, child);
						
						//remove it from the tag list
						tagBeaconList.RemoveAt(0);
					}
				}
			}
			
			//switch the spawn switch false
			spawnSwitch = false;
		}
	}
	
	//moves an existing beacon to a new spawner
	private void MoveExistingBeacon(GameObject existingBeacon, Transform newTransform)
	{
		//get both beacon components (this might be redundant)
		RTSMoveCommandBeacon beacon = existingBeacon.GetComponent<RTSMoveCommandBeacon>();
		RTSMoveCommandBeacon mover = existingBeacon.GetComponent<RTSMoveCommandBeacon>();
		
		//the beacon must be persistent for this to work
		mover.persistent = true;
		
		//add beacon to new spawner
		if(newTransform.gameObject.GetComponent<RTSBeaconSpawner>() != null)
		{
			//get new spawner
			RTSBeaconSpawner spawner = newTransform.gameObject.GetComponent<RTSBeaconSpawner>();
			
			//clean new spawner
			if(spawner.myBeacon != null)
			{
				GameObject.Destroy(spawner.myBeacon);
				spawner.myBeacon = null;
			}
			
			//set a new beacon
			spawner.myBeacon = existingBeacon;
		}
	}
	
	//spawns a new beacon 
	//takes a position to spawn the beacon on
	private void SpawnNewBeacon(Transform newTransform)
	{
		//if there is a cursor to create the beacon... we can only do this if there is a cursor
		if(cursor != null)
		{
			//try to find the beacon spawner on the new position
			RTSBeaconSpawner spawner = newTransform.gameObject.GetComponent<RTSBeaconSpawner>();
			
			//if there is a spawner on the new position and there is nothing there already
			if(spawner != null && spawner.myBeacon == null)
			{
				//plant the beacon on the cursor
				GameObject planted = cursor.PlantMoveBeacon((int)SearchModes.Furthest,newTransform.position);
				
				//get both beacon components (this might be redundant)
				RTSMoveCommandBeacon beacon = planted.GetComponent<RTSMoveCommandBeacon>();
				RTSMoveCommandBeacon mover = planted.GetComponent<RTSMoveCommandBeacon>();
				
				//the beacon must be persistent for this to work
				mover.persistent = true;
				//the beacon must have a valid search mode
				beacon.searchMode = (int)SearchModes.Closest;
				mover.searchMode = (int)SearchModes.Closest;
				//the beacon must have a new subject
				mover.findSubjectSwitch = true;
				
				//set beacon to the spawner
				spawner.myBeacon = planted;
			}
		}

	}
	
	//go from spawner to spawner and clear the beacons
	private void ClearBeacons()
	{
		foreach(Transform child in transform)
		{
			//attempt to find a beacon spawner
			RTSBeaconSpawner spawner = child.gameObject.GetComponent<RTSBeaconSpawner>();
			
			//store the data before we clear the beacon!
			if(spawner != null)
			{
				if(spawner.myBeacon != null)
				{
					RTSMoveCommandBeacon beacon = spawner.myBeacon.GetComponent<RTSMoveCommandBeacon>();
					if(beacon.subject != null)
					{
						beacon.subject.GetComponent<RTSUnit>().currentPost = child.transform.position;
					}
				}
				//clean the beacon
				spawner.myBeacon = null;
			}
		}
	}
	
	//check for keyboard input
	private void CheckInput()
	{
		//keyboard controls in wasd mode
		if(wasdMode == true && anchor != null)
		{
			//vertical axis for forward/backward controls
			Vector3 directionVector = Vector3.zero;
			
			//move up and down (camera relative)
			if(Input.GetKey(KeyCode.W))
			{
				directionVector += new Vector3(0,0,anchorDistanceLimit);
			}
			
			if(Input.GetKey(KeyCode.S))
			{
				directionVector += new Vector3(0,0,-anchorDistanceLimit);
			}
			
			//move left and right
			if(Input.GetKey(KeyCode.A))
			{
				directionVector += new Vector3(-anchorDistanceLimit,0,0);
			}
			
			if(Input.GetKey(KeyCode.D))
			{
				directionVector += new Vector3(anchorDistanceLimit,0,0);
			}			
			
			//with no movement key or mouse button held, bring the tray back to the anchor and stop the anchor's agent there
			if(!Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.D) &&
			   !Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1) && !Input.GetKey(KeyCode.Mouse2) &&
			   anchor.GetComponent<NavMeshAgent>() != null)
			{
				qacTransform.position = anchor.transform.position;
				anchor.GetComponent<NavMeshAgent>().destination = qacTransform.position;
			}
			
			//keep the tray within the distance limit when two keys are held
			directionVector = Vector3.ClampMagnitude(directionVector, anchorDistanceLimit);
			
			//change directional relative to camera rotation 
			Quaternion unitCamRot = Camera.mainCamera.transform.rotation;
			
			//translate movements relative to grabbed camera's rotation
			directionVector = this.transform.rotation * directionVector;
			
			//set rotation
			this.transform.rotation = new Quaternion(0,unitCamRot.y,0,unitCamRot.w);
			
			//if directional vector has been changed, aka moved
			if(directionVector != Vector3.zero)
			{
				//set position
				qacTransform.position = anchor.transform.position + directionVector;
			}
		}
		//outside wasd mode the tray stays at the anchor plus the offset
		else if(wasdMode == false && anchor != null)
		{
			qacTransform.position = anchor.transform.position + offset;
		}
		
		 
		//input to spawn beacon
		if(Input.GetKeyDown(spawnKey))
		{
			//clear other selections so we don't accidentially command a different squad
			if(clearSelectionsOnSpawn && cursor != null)
			{
				cursor.ClearSelections();
			}
			
			//clear the beacons that exist before spawning new ones
			ClearBeacons();
			
			//spawns beacons, if conditions are right 
			SpawnBeacons();
		} 
		
		//continue clearing beacons
		if(Input.GetKeyDown(setFormationKey))
		{
			ClearBeacons();
		}
		
		//set formation on key up
		if(Input.GetKeyUp(setFormationKey))
		{
			//assigns beacons positions to squad commander
			SetFormation();
		}
		
		//enable moving by setting the spawn switch to true on spawn key release
		if(Input.GetKeyUp(spawnKey))
		{
			//release the spawn spawn switch
			spawnSwitch = true;
		}
		
		//rotate the tray clockwise
		if(Input.GetKey(rotateClockwise))
		{
			qacTransform.Rotate(new Vector3(0, rotationSpeed * Time.deltaTime, 0));
		}
		
		//rotate the tray counter clockwise
		if(Input.GetKey(rotateCounterClockwise))
		{
			qacTransform.Rotate(new Vector3(0, -rotationSpeed * Time.deltaTime, 0));
		}
		
	}
	
}
