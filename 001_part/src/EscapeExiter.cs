/*
 * Quits the application when Escape is pressed; Application.Quit does nothing in the editor.
 */
using UnityEngine;

public class EscapeExiter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
