using UnityEngine;
using System.Collections;

public class HealingFountain : MonoBehaviour {

	public float healSearchInterval = 1.25F;
	public int healValue = 1;
	public MGrid mgrid;
	private float healSearchClock;
	private bool healedThisStep;
	
	public string healingTag;
	
	public Transform qacTransform;
	// Use this for initialization
	void Start () {
		
		healSearchClock = healSearchInterval;
		qacTransform = transform;
		
		if (mgrid == null)
		{
			try
			{
				mgrid = FindObjectOfType(typeof(MGrid)) as MGrid;
			}
			catch(System.Exception)
			{
				Debug.LogError(gameObject.name+": Trouble finding the MGrid object");
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// One clock for the fountain, run once a physics step, so every unit inside is healed when it runs out
	void FixedUpdate () {
		if (healedThisStep)
		{
			healSearchClock = healSearchInterval;
			healedThisStep = false;
		}
		else if (healSearchClock > 0)
		{
			healSearchClock -= Time.deltaTime;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if (healSearchClock <=0)
		{
			Killable killable = other.gameObject.GetComponent<Killable>();
			if (killable !=null)
			{
				killable.health += healValue; 
			}
			healedThisStep = true;
		}
	
	}
	
	private void HealNearbyUnits()
	{
		if (healSearchClock <=0)
		{
			
			if (mgrid != null)
			{
				int gx;
				int gy;						
				
				ArrayList tempArrayList;
				Killable killable;
				//we'll use the mGrid this time instead of overlap circe
				gx = ((int)qacTransform.position.x) / mgrid.gridSize;
				gy = ((int)qacTransform.position.z) / mgrid.gridSize;
				tempArrayList = mgrid.GetUnitsOn9Grid(gx,gy);	
				
				
				foreach (GameObject go in tempArrayList)
				{
					if (go != null && go.tag == healingTag)
					{
						killable = go.GetComponent<Killable>();
						killable.health += healValue; 
					}
				}	
			}
		
			healSearchClock = healSearchInterval;
		}	
		else
		{
			healSearchClock -= Time.deltaTime;
		}
		
	}
}
