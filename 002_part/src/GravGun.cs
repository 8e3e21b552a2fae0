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
            RaycastHit check = new RaycastHit();
            //Raycast to see if we hit a rigidbody
            Rigidbody f = null;

            if (Physics.Raycast(transform.position, transform.forward, out check, range)) f = check.rigidbody;

            if (f == null) return;

            f.AddForceAtPosition(transform.forward * power, check.point);
            f.transform.root.gameObject.SendMessage("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver);
        }
    }
}
