/*
 * Adds one to the linked ScoreScript on each click; OnMouseDown needs a collider on this object.
 */
using UnityEngine;

public class ScoreClick : MonoBehaviour {

	public ScoreScript myScore;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown(){
		if (this.myScore != null){
			this.myScore.score += 1;
		}
	}
}
