/*
 * Moves the skill's caster to this object's position once teleportDelay seconds have passed, then
 * destroys this object. When a trail prefab is set, a trail spawned at the caster first heads
 * here, then is pointed back at the caster.
 */
using UnityEngine;

[RequireComponent (typeof (RTSUnitSkill))]
public class Blink : MonoBehaviour {

	RTSUnitSkill 	qacAbility;
	public TeleportTrail	teleportTrail;
	TeleportTrail 	newTT;
	public float 	teleportDelay = 0.25f;
	void Start () {
		qacAbility = GetComponent<RTSUnitSkill>();
		if(qacAbility.caster != null && teleportTrail != null){
			newTT = (TeleportTrail)Instantiate(teleportTrail, 
							qacAbility.caster.transform.position, 
							qacAbility.caster.transform.rotation);
			newTT.destination = transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(teleportDelay > 0){
			teleportDelay -= Time.deltaTime;
		}
		else{
			if(teleportTrail != null){
				newTT.destination = qacAbility.caster.transform;
			}
			qacAbility.caster.transform.position = transform.position;
			Destroy(gameObject);
		}
	}
}
