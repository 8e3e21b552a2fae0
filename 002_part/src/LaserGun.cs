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

        //if we press the fire button, we season the counter
        if (fire1)
        {
            RaycastHit f = new RaycastHit();
            beamCounter += pulsePeriod;

            Rigidbody h = null;

            //if we hit something...
            if (Physics.Raycast(transform.position, transform.forward, out f, range)) h = f.rigidbody;

            if (h == null) return;

            h.AddForceAtPosition(transform.forward * power, f.point);
            h.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
            h.transform.root.gameObject.SendMessage("SetLastShooter", myMaster, SendMessageOptions.DontRequireReceiver);
        }
        else {
            //if we are not firing, decrement the counter
            beamCounter = (int)(beamCounter - Time.deltaTime);
        }

        if (beamCounter > 0) laserBeam.active = true;
        else laserBeam.active = false;
    }
}
