/*
 * Pressing K shows the field, turns its collider into a trigger, and freezes units tagged Team2
 * inside it by zeroing their attack range and nav speed. CurrentTime rises 0.15 per frame, so with
 * MaxTime 100 the field lasts 667 frames. OnEnd then gives those units range 20 and speed 12.
 */
using UnityEngine;
using System.Collections.Generic;

public class StasisField : MonoBehaviour {

	public float CurrentTime;
	public float MaxTime =100;
	private	List<Collider> InStasis;
	public bool bActivated;
	void Start () {
		InStasis=new List<Collider>();
	renderer.enabled=false;
	}
	
	// Update is called once per frame
	void Update () {
	if(Input.GetKeyDown(KeyCode.K))
		{
		bActivated=true;
		renderer.enabled=true;
		collider.isTrigger=true;
		CurrentTime=0;
		}
	
	if(bActivated)
		{CurrentTime+=0.15f;
		if(CurrentTime>MaxTime)
			{OnEnd();
			bActivated=false;
			renderer.enabled=false;
			}
		}
		
	}
	
	
	void OnTriggerStay(Collider other)
	{
		if(bActivated==true)
		{
			if(other.gameObject.CompareTag("Team2"))
			{
				// The unit is added on every physics step it stays inside, so the list holds
				// repeats; OnEnd simply reapplies the same values to each.
				InStasis.Add(other);
				RTSUnit qacRTSUnit =other.gameObject.GetComponent<RTSUnit>();
				qacRTSUnit.maxAttackRange= 0;
				NavMeshAgent qacAgent = other.gameObject.GetComponent<NavMeshAgent>();
				qacAgent.speed=0;
			}
		}
	}
	
	void OnEnd(){
		for(int i =0;i<InStasis.Count;i++)
		{
			if(InStasis[i] !=null)
			{
				RTSUnit qacRTSUnit =InStasis[i].gameObject.GetComponent<RTSUnit>();
				qacRTSUnit.maxAttackRange= 20;
				NavMeshAgent qacAgent = InStasis[i].gameObject.GetComponent<NavMeshAgent>();
				qacAgent.speed=12;

			}
		}
		collider.isTrigger=false;
	}
}
