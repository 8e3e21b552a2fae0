using UnityEngine;

public class NoChildTrigger : MonoBehaviour 
{
	//qac transform
	private Transform qacTransform;
	//shows and enables trigger object
	public GameObject triggerObject;
	//activate only once 
	private bool activeSwitch;
	
	// Use this for initialization
	void Start () 
	{
		//grab transform
		qacTransform = transform;
		
		//if object exists
		if(triggerObject != null)
		{
			//deactive parent
			triggerObject.active = false;

			//deactivate children
			foreach(Transform child in triggerObject.transform)
			{
				child.gameObject.active = false;
			}

		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//if object exists
		if(triggerObject != null)
		{
			//if activeSwitch is false and qac transform has no children
			if(activeSwitch == false && qacTransform.childCount == 0)
			{
				//set trigger object if not destroyed
				if(triggerObject != null)
				{
					//activate parent
					triggerObject.active = true;
					//set active to on
					activeSwitch = true;
					
					//activate children
					foreach(Transform child in triggerObject.transform)
					{
						child.gameObject.active = true;
					}
				}	
			}
		}
	}
}
