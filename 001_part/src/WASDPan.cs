/*
 * Pans this object with W, A, S and D at panSpeed units per second along its own axes.
 */
using UnityEngine;

public class WASDPan : MonoBehaviour {
	
	private Transform qacTransform;
	public float panSpeed = 3.0f;

	public bool relativeToCamera = true;
	
	// Use this for initialization
	void Start () {
		qacTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
		CheckInput();
	}
	
	
	
	void CheckInput(){
		
		Vector3 panVect = new Vector3();

		if (Input.GetKey ("w")){
			panVect+= new Vector3(0,0,panSpeed);
		}
		if (Input.GetKey ("s")){
			panVect+= new Vector3(0,0,-panSpeed);
		}
		
		if (Input.GetKey ("a")){
			panVect+= new Vector3(-panSpeed,0,0);
		}
		if (Input.GetKey ("d")){
			panVect+= new Vector3(panSpeed,0,0);
		}
		
		if(relativeToCamera){
			Quaternion camRot = Camera.mainCamera.transform.rotation;
			// Keeping only the y and w parts of the camera's rotation turns this object to the
			// camera's heading about the vertical axis. The local Translate below then pans along
			// where the camera faces, ignoring its tilt.
			transform.rotation = new Quaternion(0.0f,camRot.y,0.0f,camRot.w);

		}
		qacTransform.Translate(panVect*Time.deltaTime);

	}
	
}
