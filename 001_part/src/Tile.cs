/*
 * tileTypeNumber indexes TileMaster.tileTypes, and inMenu marks palette copies that saving and
 * clearing skip.
 */
using UnityEngine;



public class Tile : MonoBehaviour {

	public float baseOffset = 0.0f;
	public int tileTypeNumber = 0;	
	public bool inMenu = false;
	public float previewScale = 0.25f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
