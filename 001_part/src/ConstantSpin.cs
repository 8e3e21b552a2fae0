using UnityEngine;

public class ConstantSpin : MonoBehaviour 
{
	public float xRotSpeed;
	public float yRotSpeed;
	public float zRotSpeed;
	
	//qac transform
	private Transform qacTransform;
	// Use this for initialization
	void Start () 
	{
		//find transform
		qacTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//rotate
		qacTransform.Rotate(Time.deltaTime * xRotSpeed, Time.deltaTime * yRotSpeed, Time.deltaTime * zRotSpeed);
	}
}
