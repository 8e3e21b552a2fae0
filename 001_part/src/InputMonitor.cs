using UnityEngine;

public class InputMonitor : MonoBehaviour 
{
	//list of key codes to monitor for input
	public KeyCode[] monitoredKeys;
	
	//on trigger, destroy the targets
	public bool destroyMode;
		
	//targets
	public GameObject[] targetObjects;
	
	//trigger message 
	public string triggerMessage = string.Empty;
	
	public bool destroyMonitorOnTrigger;
	
	//instance var for count
	private int keyCount;
	
	//limit for count
	public int keyCountLimit = 5;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//increment key count if a key has been pressed
		foreach(KeyCode key in monitoredKeys)
		{
			//increment key count
			if(Input.GetKeyDown(key))
			{
				keyCount++;
			}
		}
		
		//check for trigger conditions
		if(keyCount >= keyCountLimit)
		{
			keyCount = 0;
			foreach(GameObject target in targetObjects)
			{
				//if target is not NULL
				if(target != null)
				{
					//send a message if something exists to send
					if(triggerMessage != string.Empty)
					{
						target.SendMessage(triggerMessage);
					}
					//destroy if destroy mode 
					if(destroyMode)
					{
						GameObject.Destroy(target);
					}
				}
			}
			
			//destroy this if the conditions are passed
			if(destroyMonitorOnTrigger)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
}
