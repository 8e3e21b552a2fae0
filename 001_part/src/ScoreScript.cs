/*
 * Rewrites the sibling TextMesh every frame as label, a space and score, such as Clicks 3.
 */
using UnityEngine;

public class ScoreScript : MonoBehaviour {
	
	public int score;
	public string label;
	
	private TextMesh txtRenderer;
	
	
	// Use this for initialization
	void Start () {
		this.txtRenderer = this.GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		this.txtRenderer.text = this.label + " " + this.score.ToString();
	}
}
