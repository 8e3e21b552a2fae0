using UnityEngine;

public class RTSUnitSkill : MonoBehaviour {
	
	public int castingCost;
	public float cooldown;
	public GameObject caster;
	public GameObject cursor;
	public bool castOnSelect;
	public bool continuousCast = true;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
