/*
 * Moves the object through its CharacterController by velocity times frame time while moving is
 * true, so velocity is in units per second. RequireComponent ensures the controller that Start
 * caches exists.
 */
using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class RigidbodyLite : MonoBehaviour {

	public bool moving;
	public Vector3 velocity;
	
	private Transform qacTransform;
	private CharacterController qacCharConn;
	
	// Use this for initialization
	void Start () {
		qacCharConn = this.GetComponent<CharacterController>();
		qacTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(moving){
			qacCharConn.Move(velocity*Time.deltaTime);
		}else{
			this.qacCharConn.Move(new Vector3(0, 0, 0));
		}
	}
}
