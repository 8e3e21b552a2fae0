using UnityEngine;

[RequireComponent (typeof (TextureScrolling))]
[RequireComponent (typeof (RTSUnitSkill))]
public class Firewall : MonoBehaviour {

	public int damage = 2;
	public float damageInterval = 4;
	public float lifeTime = 10;
	private float damageClock;
	private bool hitThisStep;
	
	public string[] teamList;
	
	private TextureScrolling qacTextureScrolling;
	
	void Start () {
		qacTextureScrolling = GetComponent<TextureScrolling>();
		qacTextureScrolling.ySpeed += Random.Range(-1, 3);
		lifeTime += Random.Range(-0.5f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		if(lifeTime > 0)
			lifeTime -= Time.deltaTime;
		else
			Destroy(gameObject);
	}
	
	// One clock for the wall, run once a physics step, so every unit inside is hit when it runs out
	void FixedUpdate(){
		if(hitThisStep){
			damageClock = damageInterval;
			hitThisStep = false;
		}
		else if(damageClock > 0)
			damageClock -= Time.deltaTime;
	}
	
	void OnTriggerStay(Collider other){
		if(damageClock <= 0){
			Killable target = other.gameObject.GetComponent<Killable>();
			if(target != null && !inTeamList(target.tag)){
				target.Damage(damage);
				hitThisStep = true;
			}
		}
		
	}
	
	public bool inTeamList(string team){
		for(int i = 0; i < teamList.Length; i++){
			if(teamList[i].ToLower() == team.ToLower())
				return true;
		}
		return false;
	}
}
