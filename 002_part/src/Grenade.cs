/*
 * On its first collision, spawns the explosion prefab at its own position, sends damage and, if
 * set, the master as last shooter to the object struck, then destroys itself; SetMaster and
 * SetDamage let a thrower set these beforehand.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Rigidbody))]
public class Grenade : MonoBehaviour {

    public GameObject explosion;
    public GameObject myMaster;
    public int damage = 10;

    public void OnCollisionEnter(Collision collision) {
        GameObject bang = (GameObject)Instantiate(explosion);
        bang.transform.position = transform.position;
        GameObject target = collision.gameObject;
        target.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);

        if (myMaster != null)
            target.SendMessage("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver);

        Destroy(gameObject);
    }

    public void SetMaster(GameObject newMaster) {
        myMaster = newMaster;
    }

    public void SetDamage(float newDamage) {
        // The cast truncates toward zero, so 12.9 becomes 12.
        damage = (int)newDamage;
    }
}
