/*
 * On each Fire1 press, casts a ray forward up to range, pushes any rigidbody it hits at the hit
 * point, then reports this hierarchy's root, cached in Start, as last shooter to that body's root.
 */
using UnityEngine;

[System.Serializable]
public class GravGun : MonoBehaviour {

    public int power = 300;
    public float range = 500;
    private GameObject myMaster;

    public void Start() {
        myMaster = gameObject.transform.root.gameObject;
    }

    public void Update() {
        bool fire1 = Input.GetButtonDown("Fire1");

        if (fire1) {
            RaycastHit hit;
            //Raycast to see if we hit a rigidbody
            Rigidbody hitBody = null;

            if (Physics.Raycast(transform.position, transform.forward, out hit, range)) hitBody = hit.rigidbody;

            // Misses and hits on colliders without a rigidbody stop here.
            if (hitBody == null) return;

            hitBody.AddForceAtPosition(transform.forward * power, hit.point);
            hitBody.transform.root.gameObject.SendMessage("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver);
        }
    }
}
