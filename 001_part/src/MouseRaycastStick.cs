using UnityEngine;

public class MouseRaycastStick : MonoBehaviour 
{
	public LayerMask layerStick;
	
	public Camera camera;
	public float raycastLength = 100;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//create a new ray from the mouse position on the screen
		Ray mouseRay = camera.ScreenPointToRay(Input.mousePosition);
		
		//data storage for raycast
		RaycastHit hitInfo;
		
		//if your mouse is over the level geometry...
		if(Physics.Raycast(mouseRay, out hitInfo, raycastLength, layerStick.value))
		{						
			//place object at mouse position on the ground mask
			transform.position = hitInfo.point;
		}
		
	}
}
