using UnityEngine;

public class FixFollow : MonoBehaviour 
{
	public Transform subject;
	public Vector3 offset;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(subject != null)
		{
			transform.position = subject.position + offset;
		}
		else
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
