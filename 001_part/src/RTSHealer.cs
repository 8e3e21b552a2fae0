/*
 * Makes a unit target injured allies. Each frame it scans its targeting sphere's ally list and
 * sets attackTarget to an ally below maxHealth. StayWithArmy averages the positions of the
 * commander's living army units and sends the nav agent to that point.
 */
using UnityEngine;

[RequireComponent (typeof (RTSUnit))]
public class RTSHealer : MonoBehaviour {
	
	
	public RTSTargetingSphere targetingSphere;
	public float healSearchInterval = 1.25f;
	private float healSearchClock = 0;
	private Transform qacTransform;
	private RTSUnit qacRTSUnit;
	public Vector3 armyAverage;

	// Use this for initialization
	void Start () {
		AssignComponents();
	}
	
	// Update is called once per frame
	void Update () {
		SearchForHealingTarget();
		TargetCheck();
	}
	
	void AssignComponents(){
		qacRTSUnit = GetComponent<RTSUnit>();
		qacTransform = transform;
		if(targetingSphere == null){
			targetingSphere = GetComponentInChildren<RTSTargetingSphere>();
		}
	}
	
	public void TargetCheck(){
		if(qacRTSUnit.attackTarget == null){
			SearchForHealingTarget();
		}
	}
	
	void SearchForHealingTarget(){
		if(targetingSphere != null){
			// Each match overwrites the previous one, so the last injured ally in the list wins;
			// null slots are skipped.
			foreach (RTSUnit ally in targetingSphere.allyList)
			{
				if(ally != null && ally.qacKillable != null && ally.qacKillable.health < ally.qacKillable.maxHealth){
					qacRTSUnit.attackTarget = ally;
				}	
			}
		}
	}
	
	void StayWithArmy()
	{
		armyAverage = Vector3.zero;
		int n = 0;
		if(qacRTSUnit.commander != null){
			foreach(RTSUnit unit in qacRTSUnit.commander.myArmy)
			{
				if(unit != null){
					armyAverage += unit.transform.position;
					n++;
				}
			}	
		}
		if(n > 0){
			armyAverage /= n;
			qacRTSUnit.qacNavMeshAgent.destination = armyAverage;
		}
	}
}
