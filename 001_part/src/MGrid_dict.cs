/*
 * Sorts every RTSUnit into a grid of square cells, each gridSize world units wide and indexed by x
 * and z position. Each cell maps a tag to a list of unit GameObjects. Update rebuilds the grid
 * every gridRefreshInterval seconds and keeps the last snapshot in between. nonEmptyGridCoords
 * records which cells were filled, so the next rebuild clears only those, and GetUnitsOnGrid reads
 * one cell's list for a tag.
 */
using UnityEngine;
using System.Collections;

public class MGrid_dict : MonoBehaviour {
	public int gridSize = 5;
	public float gridRefreshInterval = 5;
	private float gridRefreshClock;
	public int gridXCount = 500;
	public int gridYCount = 500; 
	public Transform target;
	
	[HideInInspector]
	public System.Collections.Generic.Dictionary<string, ArrayList>[,] proximityGrid;
	[HideInInspector]
	public ArrayList nonEmptyGridCoords;
	[HideInInspector]
	public GameObject[] unitList;
	[HideInInspector]
	public RTSUnit[] unitListGO;
	public struct IntVector2
	{
		public int x;
		public int y;
		
		public IntVector2(int a, int b)
		{	x = a;
			y = b;
		}
	}
	// Use this for initialization
	void Start () {
		gridRefreshClock = gridRefreshInterval;
		// Allocates every cell's dictionary up front; with the default 500 by 500 that is 250,000
		// dictionaries.
		proximityGrid = new System.Collections.Generic.Dictionary<string, ArrayList>[gridXCount, gridYCount];
		for(int x=0; x<gridXCount; x++)
			for(int y=0; y<gridYCount; y++)
				proximityGrid[x,y] = new System.Collections.Generic.Dictionary<string, ArrayList>();
		nonEmptyGridCoords = new ArrayList();
		
	}
	
	// Update is called once per frame
	void Update () {
		populateProximityGrid();
	}
	
	public ArrayList GetUnitsOnGrid(int x, int y, string ttag)
	{
		ArrayList output;
		try
		{
			// A tag with no entry or a cell outside the grid throws, which is logged and answered
			// with an empty list.
			output = proximityGrid[x,y][ttag];
		}
		catch(System.Exception)
		{
			Debug.LogError("MGrid: Nothing in those coordinates");
			output = new ArrayList();
		}
		return output;
	}
	
	void populateProximityGrid(){
		if(gridRefreshClock <= 0){
			gridRefreshClock = gridRefreshInterval;
			RTSUnit[] units = FindObjectsOfType(typeof(RTSUnit)) as RTSUnit[];
			//Empty the cells filled at the last refresh
			foreach(IntVector2 filled in nonEmptyGridCoords){
				proximityGrid[filled.x, filled.y].Clear();
			}
			nonEmptyGridCoords = new ArrayList();
			//Bucket each Unit into the correct part of the grid
			foreach (RTSUnit unit in units){
				int px;
				int pz;
				// Position divided by cell size, truncated toward zero: x = 12.7 with gridSize 5
				// gives cell 2, and x = -3 gives cell 0. Positions past the grid edge throw and
				// are logged below.
				px = (int)(unit.transform.position.x/gridSize);
				pz = (int)(unit.transform.position.z/gridSize);
				IntVector2 gridCoordinate = new IntVector2(px, pz);
				try{
					if(proximityGrid[px,pz].ContainsKey(unit.tag) && proximityGrid[px,pz][unit.tag] != null){
						proximityGrid[px,pz][unit.tag].Add(unit.gameObject);
					}
					else{
						proximityGrid[px,pz][unit.tag] = new ArrayList();
						proximityGrid[px,pz][unit.tag].Add(unit.gameObject);
					}
					// A cell with several units is recorded once per unit, so the clearing loop
					// may clear the same cell more than once.
					nonEmptyGridCoords.Add(gridCoordinate);
				}
				catch(System.Exception)
				{
					Debug.LogError(unit.name + ": trouble being added to proximityGrid");
				}
			}	
		} //END IF
		gridRefreshClock -= Time.deltaTime;
	}
	
	//DEBUG
	void OnDrawGizmosSelected(){
		if (target != null)
		{
			Gizmos.DrawLine(transform.position, target.position);
		}
		
		int length = 150;
		int start = 0;
		for(int i=start; i<length; i+=gridSize)
		{
			Vector3 v1 = new Vector3(i, transform.position.y, -gridSize);
			Vector3 v2 = new Vector3(i, transform.position.y, length);
			Vector3 v3 = new Vector3(-gridSize, transform.position.y, i);
			Vector3 v4 = new Vector3(length, transform.position.y, i);
			Gizmos.DrawLine(v1, v2);
			Gizmos.DrawLine(v3, v4);
		}
	}
}
