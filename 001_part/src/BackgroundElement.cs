using UnityEngine;

// simple data class to hold the characteristics of our background elements
public class BackgroundElement : MonoBehaviour {
	public Texture2D	texture;
	public Color		colour;
	public float		width	= 10; // in meters
	public float		height	= 10;
}
