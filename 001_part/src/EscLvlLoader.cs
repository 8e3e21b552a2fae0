/*
 * Loads the scene levelName on the frame Escape is first pressed.
 */
using UnityEngine;

public class EscLvlLoader : MonoBehaviour {
	
	public string levelName;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel(this.levelName);
		}
	}
}
