/*
 * Sorts every unit into a 2D array of cells, each gridSize world units across on x and z. The grid
 * is rebuilt every gridRefreshInterval seconds. Between rebuilds, each frame takes up to vBatch
 * occupied cells, collects the units in the block of cells around each one and sends them
 * "TargetCheck". Every cell visited is added to doneGridCoords, so later batches and the
 * neighbourhood queries skip it until the next rebuild. Alliances are built once at start, indexed
 * by the team number of each commander's tag.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RTSUtilities))]
public class MGrid : MonoBehaviour {

    /// <summary>
    /// ArrayList.Contains uses the struct's Equals(object), which compares x and y field by field,
    /// so done-cell lookups match by coordinates.
    /// </summary>
    public struct IntVector2{
        public int x;
        public int y;
        
        public IntVector2(int x, int y){
            this.x = x;
            this.y = y;
        }
        
        public bool IsEqual(MGrid.IntVector2 other){
            if(other.x == this.x && other.y == this.y){
                return true;
            }else{
                return false;
            }
        }
        
        public bool Equals(MGrid.IntVector2 other){
            if(other.x == this.x && other.y == this.y){
                return true;
            }else{
                return false;
            }
        }
    }

    /// <summary>
    /// World units per cell: with 5 and 500 cells per axis, the grid covers 0 to 2500 in x and z.
    /// </summary>
    public int gridSize = 5;
    public float gridRefreshInterval = 5.0f;

	public int gridXCount = 500;
    public int gridYCount = 500;

    public int maxTeamCount = 32;

	public string minionTag;
	public string heroTag;

    /// <summary>
    /// Holds one list of ally tags for each team number, from 0 to maxTeamCount − 1.
    /// </summary>
    public ArrayList[] alliances;
    public bool allianceMode = true;
    // projectileTargeting, whether units ignore teamtags, allows objects not tagged to Elnefen-grid system to participate
    // projectile targeting. (DotA effect, where bullets caan hit deniable creeps)
    public bool dotaMode = false;

    // Minion debuggin helper variables
    private ArrayList[,] proximityGrid;
    /// <summary>
    /// Gets one entry per unit, so a cell that holds several units appears several times.
    /// </summary>
    private ArrayList nonEmptyGridCoords;
    /// <summary>
    /// Cells already visited since the last rebuild; both AssignTargets and the 9- and 16-cell
    /// queries add to it.
    /// </summary>
    private ArrayList doneGridCoords;
    private GameObject[] unitList;

    /// <summary>
    /// Because the clock starts at a full interval, the first grid is built only after that much
    /// time, and until then AssignTargets finds nothing to do.
    /// </summary>
    private float gridRefreshClock = 0;
    
    // Elnefen grid subroutine driver variables
    // vStart, generic counter: the following batch starts here
    private int vStart = 0;
    /// <summary>
    /// The most occupied cells that get targeting in a single frame.
    /// </summary>
    private int vBatch = 2;
	
    // Component(s)
    private RTSUtilities zalnetiaRTSUtilities = null;

	// Use this for initialization
	void Start () {
		// Commence set-up clock
		gridRefreshClock = gridRefreshInterval;

		// Find components
		zalnetiaRTSUtilities = GetComponent<RTSUtilities>();
		
		// Initialise proximity grid coordinate system
		proximityGrid = new ArrayList[gridXCount, gridYCount];
		// Giving every cell an empty list means in-range lookups never return null.
		InitialiseProximityGrid();

		// Initialise array list of non-empty grid coordinates (actually this thing shouldn't exist)
		nonEmptyGridCoords = new ArrayList();

		// Initialise array list of done grid coordinates
		doneGridCoords = new ArrayList();

		// Initialise alliance system with what's already set in editor
		InitialiseAlliances();
		// Alliance lists must be created before this runs, because it indexes into them.
		RefreshAllianceList();
		ListAllianceList();
	}
	
	// Update is called once per frame
	void Update () {
		// Let Elnefen create the grid-proximity system
		populateProximityGrid();
		
		// Let Elnefen assign targets to combat units
		AssignTargets();
	}
	
	public void ListAllianceList(){
	}

	public void RefreshAllianceList(){
		// Find all commander objects in scene and assemble alliances from there
        RTSUnitCommander[] commanders = FindObjectsOfType(typeof(RTSUnitCommander)) as RTSUnitCommander[];
        foreach (RTSUnitCommander commander in commanders)
        {
            foreach (string allyTag in commander.allyTags)
            {
                // Every commander's team number must fall between 0 and maxTeamCount − 1, or this
                // indexing throws.
                alliances[GetTeamNumber(commander.unitTag)].Add(allyTag);
            }
        }
	}
    
    public int GetTeamNumber(string teamTag){
        return zalnetiaRTSUtilities.GetTeamNumber(teamTag);
    }

    // Returns an ArrayList with gameObjects on coordinates in this very contour
    public ArrayList GetUnitsOnGrid(int x, int y){
        // Coordinates off the grid, such as −1 at an edge, throw; the exception is logged and an
        // empty list is returned instead.
        ArrayList itemsOnGrid;
        try{
             itemsOnGrid = proximityGrid[x,y];
        }catch (System.Exception){
            Debug.LogError("MGrid: Nothing in those coordinates:" + x + "," + y);
            itemsOnGrid = new ArrayList();
        }
        return itemsOnGrid;
    }
    
    // Returns an ArrayList with gameObjects on a 3x3 surroundinbg contour
    public ArrayList GetUnitsOn9Grid(int cx, int cy)
    {
        ArrayList unitsOnGrid = new ArrayList();
        
        // The block is centred on the given cell. For example, centre (10,10) reads cells 9 to 11
        // on both axes.
        for(int i = 0; i <= 2; i++){
            for(int j = 0; j <= 2; j++){
                int x = cx - 1 + j;
                int y = cy - 1 + i;
                
                unitsOnGrid.AddRange(GetUnitsOnGrid(x,y));
                
                IntVector2 newVec = new IntVector2(x,y);
                
                // Marking cells as done here means a later AssignTargets skips them in the current
                // refresh cycle.
                doneGridCoords.Add(newVec);
            }
        }
        
        return unitsOnGrid;
        
    }
    
    // Returns an ArrayList with gameObjects on a 4x4 surroundinbg contour
    public ArrayList GetUnitsOn16Grid(int cx, int cy){
        ArrayList unitsOnGrid = new ArrayList();
        
        for(int i = 0; i <= 3; i++){
            for(int j = 0; j <= 3; j++){
                // With an even width the block is offset. For example, centre (10,10) reads cells
                // 8 to 11.
                int x = cx - 2 + j;
                int y = cy - 2 + i;
                
                unitsOnGrid.AddRange(GetUnitsOnGrid(x,y));
                
                IntVector2 newVec = new IntVector2(x,y);
                
                doneGridCoords.Add(newVec);
            }
        }
        return unitsOnGrid;
    }
	
    // Returns an ArrayList with tag filtered-gameObjects on a 3x3 surroundinbg contour
	public ArrayList GetAlliesOn9Grid(int cx, int cy, string tag){
		return FilterGameObjectsByTag(tag, GetUnitsOn9Grid(cx,cy));
	}
	
    // Returns an ArrayList with tag filtered-gameObjects on a 4x4 surroundinbg contour
	public ArrayList GetAlliesOn16Grid(int cx, int cy, string tag){
	    return FilterGameObjectsByTag(tag, GetUnitsOn16Grid(cx, cy));
	}
    
    // Initialise empty proximity grid grid, most of them are empty.
    private void InitialiseProximityGrid(){
        for(int i = 0; i < gridXCount; i++){
            for(int j = 0; j < gridYCount; j++){
                proximityGrid[i,j] = new ArrayList();
            }
        }
    }
	
    private void InitialiseAlliances(){
        alliances = new ArrayList[maxTeamCount];
        for(int i = 0; i < maxTeamCount; i++){
            alliances[i] = new ArrayList();
        }
    }

    // Clear proximity grid database, turn everything on proximity grid off.
    private void ClearProximityGrid(){
        // Only the cells recorded at the last rebuild are cleared, which avoids sweeping every
        // cell of the grid.
        if(nonEmptyGridCoords.Count > 0){
            foreach(IntVector2 nonEmptyGridCoord in nonEmptyGridCoords){
                int i = nonEmptyGridCoord.x;
                int j = nonEmptyGridCoord.y;
                proximityGrid[i,j].Clear();
            }
        }
		
		doneGridCoords.Clear();
		
    }

    private void refreshArmyLists(){
		// Find all commander objects in scene and refresh my army as required
	    RTSUnitCommander[] commanders = FindObjectsOfType(typeof(RTSUnitCommander)) as RTSUnitCommander[];
	    foreach (RTSUnitCommander commander in commanders)
	    {
	        commander.ListMyArmy();
	    }
    }
	
    private void populateProximityGrid(){
	    
        // Counter condition statement, only sort things out when it's time to sort.
        if(gridRefreshClock <= 0){
            // Reset counter.
            gridRefreshClock = gridRefreshInterval;
			
			// Reload army lists
			refreshArmyLists();

            // Clearing has to run before the new list is built, because it relies on the old list
            // to find the filled cells.
            ClearProximityGrid();
            // Iterate through all objects we're checking against this time around.
            // iterate our dynamic-grid-proximity system, flagging boxes that are filled.
            RTSUnit[] units = FindObjectsOfType(typeof(RTSUnit)) as RTSUnit[];
            nonEmptyGridCoords = new ArrayList();
            foreach (RTSUnit unit in units)
            {
                int proximitySlotX;   // which grid, which x
                int proximitySlotY;   // which grid, which y
                
                IntVector2 myCoords;

                // The cast applies before the integer division, and the cast truncates toward
                // zero. For example, x = 23.7 becomes 23, and 23 / 5 gives cell 4. Any x from −4.9
                // to 4.9 lands in cell 0.
                proximitySlotX = (int)unit.transform.position.x / gridSize;
                proximitySlotY = (int)unit.transform.position.z / gridSize;
                
                myCoords = new IntVector2(proximitySlotX, proximitySlotY);
                
                try
                {
                    proximityGrid[proximitySlotX, proximitySlotY].Add(unit.gameObject);
                    nonEmptyGridCoords.Add(myCoords);
                }
                catch (System.Exception)
                {
                    Debug.LogError(unit.name + ": trouble being added to proximityGrid");
                }                    
            }
			
			// Reset counters for Elnefen system.
			vStart = 0;
        }

        // Continue counter run
        gridRefreshClock -= Time.deltaTime;
    }
   
    private void AssignTargets(){
		// Things completely predicated against Elnefen grid system (Infinite expansion could resolve this)
        // Iterate through all IntVector2 grid proximity centre coordinates
		
		for(int vBatchCounter = 0, x = vStart; x < nonEmptyGridCoords.Count && vBatchCounter < vBatch; x++){
            IntVector2 myNonEmptyCoords = (IntVector2)nonEmptyGridCoords[x];
			
            if (doneGridCoords.Contains(myNonEmptyCoords))
            {
				// Check done list, skip if it needs to be skipped.
            }else{
				// Run 16+ contour tesseting for a new sub-routine!
                ArrayList contourUnits = new ArrayList();

                // The 5×5 block runs from three cells before the centre to one cell after it on
                // each axis. For example, centre (10,10) covers cells 7 to 11.
                for (int i = 0; i <= 4; i++)
                {
                    for (int j = 0; j <= 4; j++)
                    {
                        int n1x = myNonEmptyCoords.x - 3 + j;
                        int n1y = myNonEmptyCoords.y - 3 + i;

                        ArrayList itemsOnGrid = GetUnitsOnGrid(n1x, n1y);
						
                        // Return the stuff in my grid and dump it in a container

                        // Get this VERY grid coordinates' number of items.
                        contourUnits.AddRange(itemsOnGrid);
                        
                        IntVector2 newVec = new IntVector2(n1x, n1y);
                        
                        doneGridCoords.Add(newVec);
                    }       
                }
                
                // Now I can run unittarget assignment for all found stuff.
                foreach (GameObject target in contourUnits)
                {
                    if (target != null)
                    {
                        RTSUnit targetUnit = target.GetComponent<RTSUnit>();
                        // SendMessage without options requires a receiver, so a unit that has no
                        // TargetCheck method logs an error.
                        targetUnit.gameObject.SendMessage("TargetCheck");
                    }
                }
				
				// Done with this nonEmpty grid, refresh batch
				vBatchCounter++;
				
				// The next frame starts again at this index; since the cell is now marked done, it
				// is skipped there.
				vStart = x;
            }
        }
    }
	
	// Filters (by tag, for now) gameobjects in an ArrayList.
	public ArrayList FilterGameObjectsByTag(string targetTag, ArrayList impure){
		ArrayList pure = new ArrayList();
		
		foreach(GameObject go in impure){
			// The null check leaves out units destroyed since the last rebuild that are still
			// listed in their cells.
			if(go != null && go.tag == targetTag){
				pure.Add (go);
			}
		}
		
		return pure;
	}
    
    public ArrayList RejectObjectsByTag(string rejectTag, ArrayList impure){
        return zalnetiaRTSUtilities.RejectObjectsByTag(rejectTag,impure);
    }
    
    public ArrayList RejectObjectsByTags(ArrayList rejectTags, ArrayList impure){
        return zalnetiaRTSUtilities.RejectObjectsByTags(rejectTags,impure);
    }
	
    // Gizmos hell
	void OnDrawGizmosSelected(){
		// The gizmo always draws a fixed 500-unit area, whatever gridXCount and gridYCount are set
		// to.
		int gridCount = 500;
		for(int i = 0; i < gridCount; i += gridSize) {
			Vector3 startV = new Vector3(i,transform.position.y,-gridSize);
			Vector3 endV = new Vector3(i,transform.position.y,gridCount);
			Vector3 startH = new Vector3(-gridSize,transform.position.y,i);
			Vector3 endH = new Vector3(gridCount,transform.position.y,i);
			Gizmos.DrawLine(startV, endV);
			Gizmos.DrawLine(startH, endH);
		}
	}
}
