/*
 * Marks a spot where a unit should cast a skill. Start uses the caster on a given subject, or
 * picks the closest unit without a move beacon from the commander's army that knows the skill.
 * While the shared beacon's countdownSwitch is on, the arm delay, recast clock and death clock
 * tick down. Once armed, the beacon casts at its own position: once for skills that are not
 * continuous, otherwise every skillCastInterval. When deathClock runs out, the beacon destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(RTSCommandBeacon))]
public class RTSUnitSkillBeacon : MonoBehaviour{

	public bool countdownSwitch;

	public RTSUnit subject; //unit associated with the command (the one casting)
	public RTSUnitSkill skill; //skill of the beacon
	
	private RTSCommandBeacon qacRTSCommandBeacon;
	private RTSUnitSkillCaster qacCaster;

	private bool castingSwitch;
	private float skillCastClock;
	public float skillCastInterval = 0.25f;
	public float armDelay = 0.25f;
	public float deathClock = 0.25f;

	// Use this for initialization
	void Start () {
		qacRTSCommandBeacon = GetComponent<RTSCommandBeacon>();
		if(subject != null){
			qacCaster = subject.GetComponent<RTSUnitSkillCaster>();
		} else {
			FindSubject();
		}
	}
	
	// Update is called once per frame
	void Update () {
		countdownSwitch = qacRTSCommandBeacon.countdownSwitch;
		if(countdownSwitch){
			// The cast check runs before armDelay is decremented, so casting starts on the frame
			// after the delay reaches zero.
			if(armDelay <= 0 && !castingSwitch && skill != null){
				CastSkill();
				if(!skill.continuousCast){
					castingSwitch = true;
				}
			}
			
			if(armDelay > 0){
				armDelay -= Time.deltaTime;
			}
			
			if(skillCastClock > 0){
				skillCastClock -= Time.deltaTime;
			}
			
			if(deathClock > 0){
				deathClock -= Time.deltaTime;
			} else {
				Destroy(gameObject);
			}
		}
	}
	
	void FindSubject(){
		// The skill must be assigned before Start runs, or no subject is searched for.
		if(subject == null && skill != null){
			ArrayList candidateList;
			if(qacRTSCommandBeacon.commander != null){
			candidateList = FilterCasters(qacRTSCommandBeacon.commander.GetMyArmyArrayList());
			subject = qacRTSCommandBeacon.findClosestTarget(candidateList);
			if(subject != null)
				qacCaster = subject.GetComponent<RTSUnitSkillCaster>();
			}
		}
	}
	
	void CastSkill(){
		if(skillCastClock <= 0){
			if(qacCaster != null){
					// The caster's skill is chosen by matching the skill's name before casting at
					// this beacon's position.
					qacCaster.skillMode = qacCaster.FindSkillIndex(skill.name);
					qacCaster.CastSkill(transform.position);
			}
			// The clock resets even when there is no caster, so recasting is attempted at most
			// once per interval.
			skillCastClock = skillCastInterval;
		}
	}
	
	public ArrayList FilterCasters(ArrayList candidateList){
		ArrayList result = new ArrayList();
		
		// Candidates must be Components. Only those whose object has a caster knowing this skill's
		// name are kept.
		foreach(Component go in candidateList){
			RTSUnitSkillCaster candidateCaster = go.GetComponent<RTSUnitSkillCaster>();
			if(candidateCaster != null){
				if(candidateCaster.HasSkill(skill.name)){
					result.Add(go);
				}
			}
		}
		return result;
	}
}
