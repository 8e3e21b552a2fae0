/*
 * Keeps, for one subject unit, fixed-size lists of enemy and ally RTSUnits that entered its
 * trigger, along with each side's summed threat rating. OnTriggerEnter sorts newcomers into the
 * two lists. TargetCheck first compacts the lists, dropping destroyed units and those beyond
 * maxDetectionDistance. If the subject then has no attackTarget, it picks one from the enemy list,
 * or from the ally list when targetAllies is set.
 */
using UnityEngine;

public class RTSTargetingSphere : MonoBehaviour {
	
	public RTSUnit[] enemyList;
	public RTSUnit[] allyList;
	public RTSUnit subject;
	public RTSUnitCommander commander;
	private int enemyCount = 0;
	private int allyCount = 0;
	public bool targetAllies;
	
	/// <summary>
	/// Shared by every sphere; once a side holds this many units, further entries to it are
	/// dropped.
	/// </summary>
	public static int maxTargetCount = 100;
	
	public int allyThreatRating;
	public int enemyThreatRating;
	public float maxDetectionDistance = 50;
	
	private Transform qacTransform;
	
	public int getAllyThreatRating(){
		if(allyThreatRating >= 0)
			return allyThreatRating;
		return 0;
	}
	
	public int getEnemyThreatRating(){
		if(enemyThreatRating >= 0)
			return enemyThreatRating;
		return 0;
	}
	
	public int getEnemyCount(){
		return enemyCount;
	}
	
	public int getAllyCount(){
		return allyCount;
	}
	// Use this for initialization
	void Start () {
		//one slot past the limit stays empty, so a shift down can read it
		enemyList = new RTSUnit[maxTargetCount + 1];
		allyList = new RTSUnit[maxTargetCount + 1];
		qacTransform = transform;
		
		// A collider radius at or above maxDetectionDistance + 5 raises the drop distance to
		// radius + 5: radius 60 with the default 50 gives 65.
		if(GetComponent<SphereCollider>().radius >= maxDetectionDistance+5){
			maxDetectionDistance = GetComponent<SphereCollider>().radius+5;
		}
		
		if(subject == null){
			subject = transform.root.gameObject.GetComponent<RTSUnit>();
		}
		if(subject != null && commander == null){
			commander = subject.commander;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	
	public void TargetCheck(){
		DelistBadCandidates();
		if(subject != null){
			if(!targetAllies){ // Will be attacking enemies
				if(enemyCount > 0){
					AssignTarget(ref enemyList);
				}
			}
			else // Will be healing allies
				if(allyCount > 0){
					AssignTarget(ref allyList);
				}
		}
	}
	
	void AssignTarget(ref RTSUnit[] candidateList){
		if(subject.attackTarget == null){
			if(subject.targetPriorityList.Length > 0){
				// Priority order decides: the first priority type that matches any candidate sets
				// the target, and the null check blocks any later matches.
				foreach(string priorityUnitType in subject.targetPriorityList){
					foreach(RTSUnit candidate in candidateList){
						if(candidate != null && subject.attackTarget == null)
							if(priorityUnitType == candidate.unitType){
								subject.attackTarget = candidate;	
							}		
					}
				}
			}
			else
				if(candidateList[0] != null){
					float d = Vector3.Distance(candidateList[0].gameObject.transform.position, subject.transform.position);
					if(d <= subject.maxAttackRange){
						subject.attackTarget = candidateList[0];
					}
				}
		}
	}
	
	void DelistBadCandidates(){
		int previousAllyCount = allyCount;
		int previousEnemyCount = enemyCount;
		//Delist null/destroyed enemy units
		for(int i = 0; i < enemyCount; i++){
			if(enemyList[i] == null){
				// Removes the entry in place: later entries move down one, and i is stepped back
				// so the entry moved into slot i is checked too.
				for(int j = i; j < enemyCount; j++){
					
					enemyList[j] = enemyList[j+1];
				}
				enemyCount--;
				i--;
			}
		}
		
		//Delist  null/destroyed ally units
		for(int i = 0; i < allyCount; i++){
			if(allyList[i] == null){
				for(int j = i; j < allyCount ; j++){
					allyList[j] = allyList[j+1];
				}
				allyCount--;
				i--;
			}
		}
		
		//Delist enemy units out of range
		Transform subjectCheckTransform;
		if(qacTransform != null)
			subjectCheckTransform = qacTransform.root;
		else
			subjectCheckTransform = transform.root;
		if(subject != null)
			subjectCheckTransform = subject.qacTransform;
		for(int i = 0; i < enemyCount; i++){
			if(enemyCount > 0 && enemyList[i] != null && Vector3.Distance(enemyList[i].qacTransform.position, subjectCheckTransform.position) > maxDetectionDistance){
				// Turns collisions with the dropped unit back on, undoing the IgnoreCollision from
				// entry, so it can enter the trigger again later.
				Physics.IgnoreCollision(enemyList[i].collider, collider, false);
				enemyThreatRating -= enemyList[i].threatRating;
				for(int j = i; j < enemyCount; j++){					
					enemyList[j] = enemyList[j+1];
				}
				enemyCount--;
				i--;
			}
		}
		
		//Delist ally units out of range
		for(int i = 0; i < allyCount; i++){
			if(allyCount > 0 && allyList[i] != null && Vector3.Distance(allyList[i].qacTransform.position, subjectCheckTransform.position) > maxDetectionDistance){
				Physics.IgnoreCollision(allyList[i].collider, collider, false);
				allyThreatRating -= allyList[i].threatRating;
				for(int j = i; j < allyCount; j++){					
					allyList[j] = allyList[j+1];
				}
				allyCount--;
				i--;
			}
		}
		
		// When any entry was removed, the sum is rebuilt from the remaining entries, since
		// destroyed units could not be subtracted one by one.
		if(previousAllyCount > allyCount){
			allyThreatRating = 0;
			for(int i = 0; i < allyCount; i++){
				allyThreatRating += allyList[i].threatRating;
			}
		}
		
		if(previousEnemyCount > enemyCount){
			enemyThreatRating = 0;
			for(int i = 0; i < enemyCount; i++){
				enemyThreatRating += enemyList[i].threatRating;
			}
		}
		
	}
	
	void OnTriggerEnter(Collider other){
		Physics.IgnoreCollision(other, collider);
		RTSUnit candidate = other.gameObject.GetComponent<RTSUnit>();
		if(subject != null && commander == null){
			commander = subject.commander;
		}
		if(commander != null && candidate != null){
			try{
			// A unit is an enemy only if the commander does not count it as an ally and its tag
			// differs from the commander's unitTag; anything else goes to the ally list.
			// Exceptions are swallowed.
			if(!commander.IsAlly(other.gameObject) && candidate.tag != commander.unitTag)
			{	
				if(enemyCount < maxTargetCount)
				{
					enemyList[enemyCount] = candidate;
					enemyCount++;
					enemyThreatRating += candidate.threatRating;
				}
			}
			else
			{
				if(allyCount < maxTargetCount)
				{
					allyList[allyCount] = candidate;
					allyCount++;
					allyThreatRating += candidate.threatRating;
				}
			}
			}
			catch{}
		}
	}
}
