using UnityEngine;

public class ZenlebexJump : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Space) && rigidbody.velocity == Vector3.zero)
		{
			rigidbody.AddForce(Vector3.up*10f, ForceMode.Impulse);
		}
	}
}
