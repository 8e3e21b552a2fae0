/*
 * Loads the scene levelName when this object is clicked; hovering only logs. Both events need a
 * collider.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public string levelName;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown(){
		Debug.Log("MOUSE DOWNED ON LEVEL BUTTON!");
		Application.LoadLevel(levelName);
	}
	
	void OnMouseEnter(){
		Debug.Log("MOUSE ENTERED ON LEVEL BUTTOn!");

	}
}
