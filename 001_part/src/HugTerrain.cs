using UnityEngine;

public class HugTerrain : MonoBehaviour 
{
	//this script will make the object it is applied to hug the terrain using raycasting
	
	//qac is short hand for quickly accessed components
	private Transform qacTransform;
	
	//terrain mask, defaults to layer 9, can be anything
	public LayerMask terrainMask = 1 << 9;
	
	//the length of the raycast that looks for the terrain
	public float raycastLength = 100;
	
	// Use this for initialization
	void Start () 
	{
		//find the transform compoenent
		qacTransform = transform;
	}
	
	//this function will set the object on the floor
	void Awake()
	{
		qacTransform = transform;
		
		//set the position on the floor
		HugFloor();
	}
	//this function will set the objects position in the scene view 
	void OnDrawGizmosSelected()
	{
		//find the transfrom component
		qacTransform = transform;
		
		//set the position on the floor
		HugFloor();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//try to find the floor every update
		HugFloor();
	}
	
	//function to hug the floor
	void HugFloor()
	{
		//initialize a new ray from any position above the floor
		Ray terrainRay = new Ray(transform.position + new Vector3(0,raycastLength/2,0), Vector3.down);
		//declare a hit info variable
		RaycastHit hitInfo;
		
		//check if the ray hit terrain
		if(Physics.Raycast(terrainRay, out hitInfo, raycastLength, terrainMask.value))
		{
			//set the position of the game object to the point found by raycast
			transform.position = hitInfo.point;
		}
	}
}
