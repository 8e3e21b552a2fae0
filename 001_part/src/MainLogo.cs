/*
 * Sets this renderer's material to white at half alpha once, at start.
 */
using UnityEngine;

public class MainLogo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Color newColor = new Color(1.0f,1.0f,1.0f,0.5f);
		this.renderer.material.color = newColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
