using UnityEngine;
using System.Collections;

public class FieldGenerator : MonoBehaviour 
{
	//Prefab tiles that will make up the field
	public GameObject fieldUp;
	public GameObject fieldUpConcave;
	public GameObject fieldUpConvex;
	public GameObject fieldLeft;
	public GameObject fieldLeftConcave;
	public GameObject fieldLeftConvex;
	public GameObject fieldDown;
	public GameObject fieldDownConcave;
	public GameObject fieldDownConvex;
	public GameObject fieldRight;
	public GameObject fieldRightConcave;
	public GameObject fieldRightConvex;
	public GameObject fieldFull;

	//Size of barrier prefabs
	public int barrierDimensions = 10;

	//Tag of barrier prefabs
	public string barrierTag = "Barrier";

	//Size of world grid
	public int gridWidth = 100;
	public int gridHeight = 100;

	//Offset Field pieces relative to world grid
	public float barrierXOffset = 0;
	public float barrierYOffset = 0;

	//Position from which to begin flood fill in the world grid
	public int floodFillX = 0;
	public int floodFillY = 0;

	//Position from which to index the world grid
	public int gridCenterX = 0;
	public int gridCenterY = 0;

	//Representation of grid 
	//0 is empty
	//1 is barrier 
	//2 is visited empty
	//3 is generated fields
	private int[,] grid;

	//Array of prefab barriers
	private GameObject[] barriers;

	// Use this for initialization
	void Start () 
	{
		//instantiate world grid and initialize to 0
		grid = new int[gridWidth,gridHeight];
		for(int i = 0; i < gridWidth; i++)
		{
			for(int j = 0; j < gridHeight; j++)
			{
				grid[i, j] = 0;
			}
		}

		//Get all barrier prefabs
		barriers = GameObject.FindGameObjectsWithTag(barrierTag);

		//Put barriers into grid coordinate space system
		for(int i = 0; i < barriers.Length; i++)
		{
			//Store useful obejct details in variables
			Transform temp_transform = barriers[i].transform;
			BoxCollider temp_bounds = ((BoxCollider)barriers[i].collider);

			//Calculate position on grid based grid coordinate space
			int origin_X = Mathf.FloorToInt(temp_transform.position.x/barrierDimensions) + gridWidth/2 - gridCenterX;
			int origin_Y = Mathf.FloorToInt(temp_transform.position.z/barrierDimensions) + gridHeight/2 - gridCenterY;

			//Calculate width and height  relative to bounds of barrrier prefab, and shifted to grid coordinate space
			int width = (int)(temp_transform.localScale.x * temp_bounds.size.x / barrierDimensions +origin_X);
			int height = (int)(temp_transform.localScale.z * temp_bounds.size.z / barrierDimensions + origin_Y);

			//fill grid at points of barrier prefab
			for(int j = Mathf.Max(origin_X, 0); j < gridWidth && j < width; j++)
			{
				for(int k = Mathf.Max(origin_Y, 0); k < gridHeight && k < height; k++)
				{
					grid[j, k] = 1;
				}
			}
		}

		//Put starting position for floodfill into grid coordinate space system
		floodFillX /= barrierDimensions;
		floodFillY /= barrierDimensions;
		floodFillX += gridWidth / 2 - gridCenterX;
		floodFillY += gridHeight / 2 - gridCenterY;

		//If the starting position is on a barrier, print error to console
		if(grid[floodFillX, floodFillY] == 1)
		{
			Debug.Log("Error generating grid: floodfill start is on a barrier");
		}

		//Recursive function implemented iteratively using a stack

		//Fill each tile of grid with value 2
		//2 represents empty places in the grid that are accessable to player via floodfill
		//All other values represent something that can hinder movement
		Stack floodFillStack = new Stack();
		Vector2 index = new Vector2(floodFillX, floodFillY);
		floodFillStack.Push(index);
		while(floodFillStack.Count > 0)
		{
			//Grab next world grid index to check
			Vector2 currIndex = (Vector2)floodFillStack.Pop();
			int xInd = (int) currIndex.x;
			int yInd = (int) currIndex.y;

			//if grid has not been already visited mark it as a field tile
			if(grid[xInd, yInd] == 0)
			{
				grid[xInd, yInd] = 2;

				//add neighbors to stack
				if(xInd - 1 >= 0)
				{
					floodFillStack.Push(new Vector2(xInd - 1, yInd));
				}
				if(xInd + 1 < gridWidth)
				{
					floodFillStack.Push(new Vector2(xInd + 1, yInd));
				}
				if(yInd - 1 >= 0)
				{
					floodFillStack.Push(new Vector2(xInd, yInd - 1));
				}
				if(yInd + 1 < gridHeight)
				{
					floodFillStack.Push(new Vector2(xInd, yInd + 1));
				}
			}
		}

		//Iterate over board, skipping the borders to avoid out of bounds checks
		for(int i = 1; i < gridWidth - 1; i++)
		{
			for(int j = 1; j < gridHeight - 1; j++)
			{
				//If grid represents empty field space
				if(grid[i,j] == 2)
				{
					//see if any of the eight squares that surround the currently visited square is a barrier
					if(grid[i -1, j - 1] == 1	||
					   grid[i-1, j] == 1		||
					   grid[i, j - 1] == 1		||
					   grid[i+1, j - 1] == 1	||
					   grid[i-1, j + 1] == 1	||
					   grid[i+1, j] == 1		||
					   grid[i, j + 1] == 1		||
					   grid[i+1, j + 1] == 1	)
					{
						//Grid should be filled with a field prefab


						//Deciding what prefab to place
						//Prefab type depends on what is surounding grid space

						GameObject obj = null;
						bool up = grid[i, j - 1] == 1;
						bool down = grid[i, j + 1] == 1;
						bool left = grid[i - 1, j] == 1;
						bool right = grid[i + 1, j] == 1;
						if(up)
						{	
							if(down)
							{
								obj = fieldFull;
							}
							else if(left)
							{
								obj = fieldDownConcave;
							}
							else if(right)
							{
								obj = fieldRightConcave;
							}
							else
							{
								obj = fieldDown;
							}
						}
						else if(down)
						{
							if(left)
							{
								obj = fieldLeftConcave;
							}
							else if(right)
							{
								obj = fieldUpConcave;
							}
							else
							{
								obj = fieldUp;
							}
						}
						else if(left)
						{
							if(right)
							{
								obj = fieldFull;
							}
							else
							{
								obj = fieldLeft;
							}
						}
						else if(right)
						{
							obj = fieldRight;
						}
						else if(grid[i - 1, j - 1] == 1)
						{
							obj = fieldDownConvex;
						}
						else if(grid[i + 1, j - 1] == 1)
						{
							obj = fieldRightConvex;
						}
						else if(grid[i - 1, j + 1] == 1)
						{
							obj = fieldLeftConvex;
						}
						else
						{
							obj = fieldUpConvex;
						}

						//Place field in world
						Vector3 pos = new Vector3((i - gridWidth / 2 + gridCenterX) * barrierDimensions + barrierXOffset, 0, (j - gridHeight / 2 + gridCenterY) * barrierDimensions + barrierYOffset);
						Quaternion rot = Quaternion.identity;
						GameObject newObj = (GameObject)GameObject.Instantiate(obj, pos, rot);
						newObj.transform.parent = gameObject.transform;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
