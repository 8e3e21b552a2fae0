/*
 * Each frame stores where this object falls on the main camera's screen, in pixels, with z as
 * depth.
 */
using UnityEngine;

public class WorldToScreenTest : MonoBehaviour {

	public Vector3 screenPos;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		screenPos =  Camera.mainCamera.WorldToScreenPoint(this.transform.position);
	}
}
