/*
 * Adds healthInc to the first Killable that enters the trigger, and to every Killable tagged with
 * one of the entering unit's commander's ally tags. After any heal, it destroys itself and its
 * root object once deathTimer seconds have passed.
 */
using UnityEngine;

public class HealingCube : MonoBehaviour {

	public int healthInc = 10;
	private bool countdownSwitch;
	public float deathTimer = 1;
	private float deathClock = 1;
	
	void Start () {
		deathClock = deathTimer;
	}
	
	// Update is called once per frame
	void Update () {
		if(countdownSwitch){
			if(deathClock <= 0) {
				Destroy(transform.root.gameObject);
				Destroy(gameObject);
			}
			else
				deathClock -= Time.deltaTime;
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Once a heal has started the countdown, later entries are ignored, so each cube heals
		// only once.
		if(countdownSwitch) return;
		Killable target = other.gameObject.GetComponent<Killable>();
		if(target != null){
			target.health += healthInc;
			countdownSwitch = true;
		}
		RTSUnit qacRTSUnit = other.gameObject.GetComponent<RTSUnit>();
		HealAllies(qacRTSUnit);
	}
	
	void HealAllies(RTSUnit original){
		if(original != null){
			RTSUnitCommander commander = original.commander;
			if(commander != null){
				foreach(string s in commander.allyTags){
					GameObject[] alliesToHeal = GameObject.FindGameObjectsWithTag(s);
					foreach(GameObject a in alliesToHeal){
						Killable target = a.GetComponent<Killable>();
						if(target != null){
							target.health += healthInc;
							countdownSwitch = true;
						}					
					}
				}
			}
		}
	}
}
