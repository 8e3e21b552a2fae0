/*
 * Keeps arrays of units found by tag for the owner's army, its allies and its enemies, rebuilding
 * them by scene search on a repeating timer, after a short scheduled delay, or when a getter is
 * called. Each list collects tagged objects, keeps those with an RTSUnit component and joins the
 * per-tag results into a new array, and army units are pointed back at this commander.
 */
using UnityEngine;
using System.Collections;

public class RTSUnitCommander : MonoBehaviour {

	public float listArmyInterval;
	public float listAlliesInterval;
	public int maxCommandCount = 12;
	public RTSUnit[] myArmy;
	public RTSUnit[] myAllies;
	public ArrayList selectedUnits;
	public RTSUnit[] myEnemies;
	public string unitTag;
	public string[] enemyTags;
	public string[] allyTags;

	private float listArmyClock;
	private bool listArmySwitch = false;
	private float listAlliesClock;
	private bool listAlliesSwitch = false;
	private RTSUnitCommander qacCommander;
	private int selectedUnitCount = 0;


	// Use this for initialization
	void Awake () {
		ListMyArmy();
	}

	void Start () {
		selectedUnits = new ArrayList();
		qacCommander = GetComponent<RTSUnitCommander>();
		ListMyArmy();
		ListMyAllies();
		ListMyEnemies();
	}
	
	// Update is called once per frame
	void Update () {
		selectedUnitCount = selectedUnits.Count; //Used for debugging

		//Scheduled listings. This prevents excessive and unnecessary listings.
		if(listArmyClock <= 0){
			if(listArmySwitch){
				ListMyArmy();
				listArmySwitch = false;
			}

			if(listArmyInterval > 0){
				listArmyClock = listArmyInterval; //Reset the clock.
				listArmySwitch = true;
			}
		}else{
			listArmyClock -= Time.deltaTime;
		}
		// Same clock-and-switch scheme as the army listing, driven by listAlliesInterval and
		// ScheduleListAlies.
		if(listAlliesClock <= 0){
			if(listAlliesSwitch){
				ListMyAllies();
				listAlliesSwitch = false;
			}

			if(listAlliesInterval > 0){
				listAlliesClock = listAlliesInterval; //Reset the clock.
				listAlliesSwitch = true;
			}
		}else{
			listAlliesClock -= Time.deltaTime;
		}

		//Debugging, Scheduled listings. This prevents excessive and unnecessary listings.
		if(Input.GetKeyDown(KeyCode.K)){
			ScheduleListAlies();
		}
	}


	public bool IsAlly(GameObject u){
		// Any exception raised by the checks, such as iterating an unset tag array, makes this
		// return false instead of propagating.
		try{
		foreach(string tag in allyTags){
			if(u.tag == tag)
				return true;
		}

		// The commander's own unit tag also counts as an ally.
		if(u.tag == unitTag){
			return true;
		}
		}
		catch(System.Exception){}

		return false;
	}

	public bool IsAlly(RTSUnit u){
		
		foreach(string tag in allyTags){
			if(u.tag == tag)
				return true;
		}
		
		if(u.tag == unitTag)
			return true;
		
		return false;
	}

	public bool IsEnemy(GameObject u){
		//Ditermine if the GameObject is an enemy.
		foreach(string tag in enemyTags){
			if(u.tag == tag)
				return true;
		}

		return false;
	}

	public bool IsEnemy(RTSUnit u){
		foreach(string tag in enemyTags){
			if(u.tag == tag)
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns a new array with listA's items first, then listB's, so units from earlier tags come
	/// before later ones.
	/// </summary>
	private RTSUnit[] mergeUnitList(RTSUnit[] listA, RTSUnit[] listB){
		//Function for merging 2 lists. Put into new list.
		RTSUnit[] fusionList = new RTSUnit[listA.Length + listB.Length];
		
		System.Array.Copy(listA, fusionList, listA.Length);
		System.Array.Copy(listB, 0, fusionList, listA.Length,listB.Length);
		
		return fusionList;
	}

	private RTSUnit[] getRTSUnits(GameObject[] candidates){
		//This one will populate lists with a valid array of RTSUnits.
		int goodUnits = 0;
		foreach(GameObject g in candidates){
			if(g.GetComponent<RTSUnit>() != null){
				goodUnits++;
			}
		}
		
		RTSUnit[] units = new RTSUnit[goodUnits];
		int count = 0;
		foreach(GameObject g in candidates){
			RTSUnit a = g.GetComponent<RTSUnit>();
			if(a != null){
				units[count] = a;
				count++;
			}
		}
		
		return units;
	}

	public void ListMyEnemies(){
		if(enemyTags.Length > 0){
			// Starts empty and grows by merging each tag's units; with no enemy tags the previous
			// array is kept.
			myEnemies = new RTSUnit[0];

			//Build up an army from each tag and merge it.
			foreach(string tag in enemyTags){
				RTSUnit[] tagList = getRTSUnits(GameObject.FindGameObjectsWithTag(tag));
				RTSUnit[] previous = myEnemies;
				myEnemies = mergeUnitList(previous, tagList);
			}
		}
	}

	public void ListMyArmy(){
		//Assumes there will only be one unit type.
		Debug.Log ("LISTING ARMY!");
		// An empty unitTag skips listing, leaving myArmy as it was.
		if(unitTag != string.Empty){
			myArmy = getRTSUnits(GameObject.FindGameObjectsWithTag(unitTag));
			foreach(RTSUnit u in myArmy){
				if(u != null){
					u.commander = qacCommander;
				}
			}
		}
	}

	public void ListMyAllies(){
		//Allies
		RTSUnit[] alliesList = new RTSUnit[0];
		foreach(string tag in allyTags){
			RTSUnit[] tagList = getRTSUnits(GameObject.FindGameObjectsWithTag(tag));
			alliesList = mergeUnitList(alliesList, tagList);
		}
		myAllies = alliesList;
	}
	
	public void ScheduleListArmy(){
		// Forces a listing about 0.25 s later through Update, replacing any running countdown.
		listArmyClock = 0.25f;
		listArmySwitch = true;
	}
	
	public void ScheduleListAlies(){
		listAlliesClock = 0.25f;
		listAlliesSwitch = true;
	}

	/// <summary>
	/// Rebuilds the enemy list first, then returns a new ArrayList holding the same units.
	/// </summary>
	public ArrayList GetEnemyArrayList(){
		ListMyEnemies();
		ArrayList unitArray = new ArrayList();

		//Copy
		foreach(RTSUnit availableUnit in myEnemies){
			unitArray.Add(availableUnit);
		}

		return unitArray;
	}
	
	public ArrayList GetMyArmyArrayList(){
		ListMyArmy();
		ArrayList unitArray = new ArrayList();
		
		//Copy
		foreach(RTSUnit availableUnit in myArmy){
			unitArray.Add(availableUnit);
		}
		
		return unitArray;
	}

	public ArrayList GetMyAlliesArrayList(){
		ListMyAllies();
		ArrayList unitArray = new ArrayList();

		//Copy
		foreach(RTSUnit availableUnit in myAllies){
			unitArray.Add(availableUnit);
		}
		
		return unitArray;
	}

	public RTSUnit[] GetEnemyList(){
		ListMyEnemies();
		
		return myEnemies;
	}
}
