using UnityEngine;

public class AutokillTimer : MonoBehaviour 
{
	public float timer;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timer > 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
