using UnityEngine;

public class BackgroundCamera : MonoBehaviour
{
	// Used to find the BackgroundRender which handles the rendering of the background
	private BackgroundRender background;
	
	// Use this for initialization
	void Start ()
	{
		// Find the BackgroundRender which is attached to the Background GameObject
		background = FindObjectOfType( typeof( BackgroundRender ) ) as BackgroundRender;
	}
	
	void OnPreCull ()
	{
		// before the Camera renders its output, update the relevant textures
		background.renderBackground();
	}
}
