/*
 * Holds a unit's mana, its skill prefabs and one cooldown clock per skill. CastSkill instantiates
 * the prefab at index skillMode at the given point, but only when its castingCost fits the current
 * mana and its clock has reached zero. It then charges the mana, restarts the clock, and gives the
 * new instance its caster and the hero cursor. Update ticks the clocks down and regenerates mana.
 */
using UnityEngine;


[RequireComponent (typeof (RTSUnit))]
public class RTSUnitSkillCaster : MonoBehaviour {
	
	public float maxMana = 85.0f;
	public float mana = 10;
	public float regenRate = 0.25f;
	public GameObject[] skills;
	public TextMesh manaText;
	public int skillMode = 0;
	
	[HideInInspector]
	public RTSUnit qacRTSUnit;
	private float[] cooldownClocks;
	
	public bool HasSkill(string skillname){
		foreach(GameObject skill in skills){
			if(skill.name == skillname)
				return true;
		}
		return false;
	}
	
	public int FindSkillIndex(string skillname){
		try{
			for(int i = 0; i < skills.Length; i++){
				if(skills[i].name == skillname)
					return i;
			}
		}
		catch{
			Debug.LogError("ERROR FINDING SKILL: " + skillname);
		}
		// -1 means no skill has that name, or a null entry threw during the search.
		return -1;
	}
	
	public float GetCooldownClock(int i){
		float output;
		try{
			output = cooldownClocks[i];
		}
		catch{
			// -1 stands for an index that has no clock, such as the -1 returned by FindSkillIndex.
			output = -1;
		}
		return output;
	}
	
	public float GetCooldownClock(string skillname){
		return GetCooldownClock(FindSkillIndex(skillname));
	}
	
	public float GetCooldown(int i){
		float output;
		try{
			output = skills[i].GetComponent<RTSUnitSkill>().cooldown;
		}
		catch{
			output = -1;
		}
		return output;
	}
	
	public void CastSkill(Vector3 castPoint){
		GameObject instance = skills[skillMode];
		RTSUnitSkill prefabSkill = instance.GetComponent<RTSUnitSkill>();
		if(prefabSkill != null && prefabSkill.castingCost <= mana && cooldownClocks[skillMode] <= 0.0f)
		{
			instance = (GameObject)Instantiate(skills[skillMode], castPoint, transform.rotation);
			RTSUnitSkill skill = instance.GetComponent<RTSUnitSkill>();
			skill.caster = gameObject;
			mana -= prefabSkill.castingCost;
			cooldownClocks[skillMode] = prefabSkill.cooldown;
			if(qacRTSUnit.heroCursor != null)
				skill.cursor = qacRTSUnit.heroCursor;
		}
	}
	
	// Use this for initialization
	void Start () {
		qacRTSUnit = GetComponent<RTSUnit>();
		InitialiseCooldownClocks();
	}
	
	void InitialiseCooldownClocks(){
		// Clocks are sized once from skills, so skills must be filled before Start runs.
		cooldownClocks = new float[skills.Length];
		for(int i = 0; i < skills.Length; i++){
			cooldownClocks[i] = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		CooldownCountdown();
		ManaRegen();
		if(manaText != null){
			manaText.text = ((int)mana).ToString();
		}
	}
	
	void CooldownCountdown(){
		for(int i = 0; i < cooldownClocks.Length; i++){
			if(cooldownClocks[i] > 0){
				cooldownClocks[i] -= Time.deltaTime;
			}
		}
	}
	
	void ManaRegen(){
		// Mana can go past maxMana by one frame's regen, and is clamped back on the next frame.
		if(mana < maxMana){
			mana += regenRate * Time.deltaTime;
		}
		else{
			mana = maxMana;
		}
	}
}
