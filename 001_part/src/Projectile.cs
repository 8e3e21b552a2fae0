/*
 * Projectiles deal damage on contact and also take damage themselves, removing themselves once
 * their own health reaches zero or three seconds have passed. All three contact handlers follow
 * the same steps. They skip the object in myMaster. They make projectiles with the same master
 * ignore each other. They send "Damage" with this projectile's damage value to whatever was hit,
 * and call the local Damage with that same value. The collision and trigger paths also skip
 * objects that share this projectile's tag.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public GameObject explosion = null;
	public int damage = 10;
	public int health = 10;
	public bool enemyMode = false;
	public GameObject myMaster = null;
	
	// Use this for initialization
	void Start () {
		// This lifetime cap removes the projectile even if it never hits anything.
		Destroy(this.gameObject, 3.0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision other){
		Debug.Log("Projectile:OnCollisionEnter");
		
		// Projectiles check whether other objects are projectiles (colliding with each other)
		if(other.gameObject.GetComponent<Projectile>() != null){
			// Let projectiles collide with projectiles not shot by the same master
			if(myMaster != other.gameObject.GetComponent<Projectile>().myMaster){
				// Normal damage behaviour here
				other.gameObject.BroadcastMessage("Damage", damage);
				// In the collision path the other object is told first and this projectile is
				// damaged second; the trigger path uses the opposite order.
				Damage (damage);
			}else{
				// Prevent collision if projectiles are shot by the same master, don't want them to destroy each other.
				Physics.IgnoreCollision(this.collider, other.gameObject.collider);
			}
		}else if( myMaster != other.gameObject){
			// Let projectiles hit anything really, as long as it's not the object that shot it
			
			// The tag system is for my turn based game so that projectiles cannot hit units in the same team.
			if(this.tag != other.gameObject.tag){
				// Projectile lose health when hitting something
				Damage (damage);
				// Let the object know it's been whacked by another object, for powerups effect or something.
				other.gameObject.BroadcastMessage("Damage", damage);
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		Debug.Log("Projectile:OnTriggerEnter");
		
		// Projectiles check whether other objects are projectiles (colliding with each other)
		if(other.gameObject.GetComponent<Projectile>() != null){
			// Let projectiles collide with projectiles not shot by the same master
			if(myMaster != other.gameObject.GetComponent<Projectile>().myMaster){
				// Normal damage behaviour here
				// Projectile lose health when hitting something
				Damage (damage);
				// Because this goes to another projectile, that projectile's own Damage method
				// also runs, so both lose health from a single contact.
				other.gameObject.BroadcastMessage("Damage", damage);
			}else{
				// Prevent collision if projectiles are shot by the same master, don't want them to destroy each other.
				Physics.IgnoreCollision(this.collider, other.gameObject.collider);
			}
		}else if( myMaster != other.gameObject){
			// Let projectiles hit anything really, as long as it's not the object that shot it
			
			// The tag system is for my turn based game so that projectiles cannot hit units in the same team.
			if(this.tag != other.gameObject.tag){
				// Projectile lose health when hitting something
				Damage (damage);
				// Let the object know it's been whacked by another object, for powerups effect or something.
				other.gameObject.BroadcastMessage("Damage", damage);
			}
		}
	}
	
	void OnControllerColliderHit(ControllerColliderHit other){
		Debug.Log("Projectile:OnControllerColliderHit");
		
		// Projectile lose health when hitting something
		if (myMaster != other.transform.root.gameObject) {
			// Unlike the collision and trigger handlers, this one makes no tag comparison, so
			// same-tag objects are hit too.
			Damage(damage);
		
			Debug.Log("Damage:" + other.gameObject.name);
			// Let the object know it's been whacked by another object, for powerups effect or something.
			other.gameObject.BroadcastMessage("Damage", damage, SendMessageOptions.DontRequireReceiver );
			// SendMessageUpwards from the parent also reaches Damage receivers on the hit object's
			// parents without telling the hit object twice; DontRequireReceiver keeps it silent when none exist.
			if (other.transform.parent != null)
				other.transform.parent.SendMessageUpwards("Damage", damage, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	/// <summary>
	/// Health goes down by the damage value from each contact, so with the defaults of health 10
	/// and damage 10 a single hit leaves 0 and the projectile is destroyed.
	/// </summary>
	void Damage(int dmg){
		health -= dmg;
		
		if(health <= 0){
			Destroy(this.gameObject);
		}
	}
}
