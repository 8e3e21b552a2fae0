using UnityEngine;

public class RTSHealingArea : MonoBehaviour 
{
	
	//healing area that heals any subject in it's radius
	//can heal any object with a Killable component on a member of a list of tags
	//the healing happens on an interval, and every healable object inside is healed when it has run out
	
	//list of tags attached to objects that we want to heal
	//killable objects in the triggered box that do not have one of the listed tags, won't be healed, and will be ignored
	public string[] healableTags;
	
	//the value to heal
	public int healValue = 1;
	
	//the time in seconds between each heal
	public float healingInterval = 10;
	
	//the instance var tracking when to heal 
	//IT SHOULD BE 0 WHEN YOU HEAL
	public float healingClock = 1;
	private bool healedThisStep;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	//one clock for the area, counted down once a physics step and reset in the step after a heal
	void FixedUpdate ()
	{
		if(healedThisStep)
		{
			healingClock = healingInterval;
			healedThisStep = false;
		}
		else if(healingClock > 0)
		{
			healingClock -= Time.deltaTime;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		//for all healable tags
		foreach(string tag in healableTags)
		{
			//check all bojects for that tag
			if(other.tag == tag)
			{
				//try to find the killable component on the given object
				Killable killable = other.gameObject.GetComponent<Killable>();
				//make sure there is a killable component on the object
				if(killable != null)
				{
					//when the healing clock is at 0
					if(healingClock <= 0)
					{
						//heal the killable
						killable.health += healValue;
						healedThisStep = true;
					}
				}
			}
		}
	}
}
