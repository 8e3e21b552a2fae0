/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
