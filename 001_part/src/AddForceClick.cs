using UnityEngine;

public class AddForceClick : MonoBehaviour 
{
	public float force = -10000;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnMouseDown()
	{
		if(rigidbody != null)
		{
			Vector3 forceVector = new Vector3(force, 0, 0);
			rigidbody.AddForce(forceVector);
		}
	}
}
