/*
 * On its first collision, the bolt spawns its explosion at its own position and sends Damage
 * with damage as an int, as Killable.Damage takes it, to the object hit. If SetMaster gave it a
 * shooter, it also sends SetLastShooter up the hit object's parents, then destroys itself.
 */
using UnityEngine;

public class LaserBolt : MonoBehaviour {
	
	public float damage = 10.0f;
	public GameObject explosion;
	private GameObject myMaster;



	
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnCollisionEnter (Collision collision) {
		//instance explosion
		if(explosion != null){
			GameObject bang = (GameObject)GameObject.Instantiate(explosion);
			bang.transform.position = this.transform.position;
			
		}
		
		
		GameObject hit = collision.gameObject;
		
		
		
		// DontRequireReceiver lets bolts hit walls or other objects that have no damage handler
		// without logging errors.
		hit.SendMessage("Damage", (int)damage, SendMessageOptions.DontRequireReceiver );

		if(myMaster != null){
			// This is in place to aid in post-mortem shot tracking
			hit.SendMessageUpwards("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver );
		}
		Destroy(this.gameObject);	
	}
	
	void SetDamage(float newDamage){
		this.damage = newDamage;
	}
	
	void SetMaster(GameObject newMaster){
		this.myMaster = newMaster;
	}
}
