/*
 * Opens url with the system's default handler, such as a browser, when this object is clicked.
 */
using UnityEngine;

public class URLClick : MonoBehaviour {

	public string url;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnMouseDown(){
		Application.OpenURL(url);
	}
}
