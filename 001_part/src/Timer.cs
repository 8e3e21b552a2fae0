/*
 * Counts up while active and shows the first five characters of the time in its TextMesh. It stops
 * for good once any deathWatch object is destroyed.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

	public 	float timer;
	public bool timerActive= true;
	public GameObject[] deathWatch;
	
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(GetComponent<TextMesh>() != null && timerActive==true)
		{
			try
			{timer += Time.deltaTime;
			GetComponent<TextMesh>().text = timer.ToString().Substring(0,5);}
			catch{}
		}
		for(int i =0; i < deathWatch.Length;i++)
		{
		if(deathWatch[i] == null)
			{timerActive=false;i=deathWatch.Length;}
		}
				
	}
}
