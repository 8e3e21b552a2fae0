/*
 * Moves an RTS camera rig. This transform pans with WASD and optional screen-edge scrolling, or
 * follows camChase when that is set. The scroll wheel pushes a physics-driven base up and down
 * while the camera keeps looking at camFocus. Because zoom is a force on camBase's rigidbody,
 * height changes ease out through drag. When the camera leaves the camHeightMin to camHeightMax
 * band, it is snapped back inside and braked with high drag. Start must run first, since it caches
 * the transforms and the base's original drag. The selection gizmo callback previews the chase
 * position and look direction in the editor.
 */
using UnityEngine;

public class RTSCameraController : MonoBehaviour {
	public float camXSpeed = 6;
	public float camYSpeed = 6;
	public float camZoomSpeed = 7;
	public float edgeBorder = 5f;
	public float camHeightMin = 10;
	public float camHeightMax = 100;
	public bool mouseEdgeScroll = false;
	
	public GameObject		camera; //current blend camera
	public GameObject		camBase; //camera base for non-linear movement
	public GameObject		camChase; //camera that should be chased
	public float			camChaseYOffset; //y-axis offset for camera chase
	public Transform		camFocus; //transform that the camera should be focused on

	private Transform qacTransform;
	private Transform qacCameraTransform;

	private Rigidbody qacCambaseRigidbody;
	/// <summary>
	/// Drag value restored once the base is back inside the height band after a limit hit.
	/// </summary>
	private float orgCamBaseDrag;

	private void Start (){
		qacTransform = transform;
		qacCameraTransform = camera.transform;
		qacCambaseRigidbody = camBase.rigidbody;
		orgCamBaseDrag = qacCambaseRigidbody.drag;
	}

	private void OnDrawGizmosSelected() {
		if(camFocus != null && camera != null && camChase != null){
			camera.transform.LookAt(camFocus);
			transform.position = new Vector3(camChase.transform.position.x,transform.position.y,camChase.transform.position.z -  camChaseYOffset);
		}
	}

	private void Update (){
		if(camera != null && camFocus != null && camBase != null){
			float distanceModifier, camZoomForce;
			Vector3 cameraPos = camera.transform.position;
			// The vertical gap to the focus is clamped to the range 1 to 10 below, so zoom speeds
			// up with height but stays bounded.
			distanceModifier = Mathf.Abs(cameraPos.y-camFocus.transform.position.y);
			
			if(distanceModifier > 10f){
				distanceModifier = 10f;
			}
			
			if(distanceModifier < 1){
				distanceModifier = 1f;
			}
			// Negative sign: a positive scroll axis pushes the base down. For example, scroll 0.1,
			// speed 7, base height 50, modifier 10 and frame time 0.02 give -0.5*0.1*7*50*10*0.02
			// = -3.5.
			camZoomForce = -0.5f * Input.GetAxis("Mouse ScrollWheel") * camZoomSpeed * camBase.transform.position.y * distanceModifier * Time.deltaTime;
			
			//hacky
			if(qacCameraTransform.position.y < camHeightMax && qacCameraTransform.position.y > camHeightMin){
				qacCambaseRigidbody.AddForce(0,camZoomForce,0);
				//nonlinear camera
				if(qacCambaseRigidbody.drag > orgCamBaseDrag){
					qacCambaseRigidbody.drag -= 100;
				} else {
					qacCambaseRigidbody.drag = orgCamBaseDrag;
				}
			}
			if(qacCameraTransform.position.y > camHeightMax){
				qacCambaseRigidbody.drag = 1000;
				qacCambaseRigidbody.AddForce(-qacCambaseRigidbody.velocity*2);
				// The camera is placed 0.15 inside the limit at this rig's x and z, so the next
				// frame falls inside the band again.
				qacCameraTransform.position = new Vector3(qacTransform.position.x,camHeightMax-0.15f,qacTransform.position.z);
			}
			if(qacCameraTransform.position.y < camHeightMin){
				qacCambaseRigidbody.drag = 1000;
				qacCambaseRigidbody.AddForce(-qacCambaseRigidbody.velocity*2);
				qacCameraTransform.position = new Vector3(qacTransform.position.x,camHeightMin+0.15f,qacTransform.position.z);
				// At the lower limit the velocity is also zeroed, stopping any remaining downward
				// motion.
				qacCambaseRigidbody.velocity = Vector3.zero;
			}
			//end of hacky
			qacCameraTransform.LookAt(camFocus.transform.position);
		}
		// Manual panning works only when there is no chase target. Otherwise the rig follows the
		// target's x and z, with z set back by camChaseYOffset.
		if(camChase == null){
		CheckInput();
		} else {
			transform.position = new Vector3(camChase.transform.position.x,transform.position.y,camChase.transform.position.z -  camChaseYOffset);
		}
	}

	private void CheckInput (){
		if(Input.GetKey("w")) {
		qacTransform.Translate(0f,0f, camYSpeed * Time.deltaTime);
		}
		if(Input.GetKey("s")) {
		qacTransform.Translate(0f,0f, -camYSpeed * Time.deltaTime);
		}
		if(Input.GetKey("a")) {
		qacTransform.Translate(-camXSpeed * Time.deltaTime,0f,0f);
		}
		if(Input.GetKey("d")) {
		qacTransform.Translate(camXSpeed * Time.deltaTime,0f,0f);
		}
		Vector3 mousePosition = Input.mousePosition;
		if(mouseEdgeScroll){
			// Edge scrolling triggers within edgeBorder pixels of any screen edge and uses the
			// same speeds as the keys.
			if(mousePosition.x >= Screen.width-edgeBorder) {
			transform.Translate(camXSpeed * Time.deltaTime,0f,0f);
			}
			if(mousePosition.x <= edgeBorder) {
			transform.Translate(-camXSpeed * Time.deltaTime,0f,0f);
			}
			if(mousePosition.y >= Screen.height-edgeBorder) {
			transform.Translate(0f,0f, camYSpeed * Time.deltaTime);
			}
			if(mousePosition.y <= edgeBorder) {
			transform.Translate(0f,0f, -camYSpeed * Time.deltaTime);
			}
		}
	}
}
