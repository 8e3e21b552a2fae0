using UnityEngine;

[System.Serializable]
public class LaserGun : MonoBehaviour {

    //variables for physics force and laser range
    public int power = 300;
    public float range = 500;

    //managing the laser display
    public int pulsePeriod = 10;
    public GameObject laserBeam;
    public int damage = 15;
    private int beamCounter;
    private GameObject myMaster;

    public void Start() {
        myMaster = gameObject.transform.root.gameObject;
    }

    public void Update() {
        //creatively name our fire button
        bool fire1 = Input.GetButtonDown("Fire1");

        //if we press the fire button, we raise the counter
        if (fire1)
        {
            RaycastHit hit;
            beamCounter += pulsePeriod;

            Rigidbody hitBody = null;

            //if we hit something...
            if (Physics.Raycast(transform.position, transform.forward, out hit, range)) hitBody = hit.rigidbody;

            if (hitBody == null) return;

            hitBody.AddForceAtPosition(transform.forward * power, hit.point);
            hitBody.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
            hitBody.transform.root.gameObject.SendMessage("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver);
        }
        else {
            //if we are not firing, decrement the counter
            beamCounter = (int)(beamCounter - Time.deltaTime);
        }

        if (beamCounter > 0) laserBeam.active = true;
        else laserBeam.active = false;
    }
}
