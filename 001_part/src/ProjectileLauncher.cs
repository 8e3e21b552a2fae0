/*
 * Launches a copy of a projectile prefab from this object's position and facing whenever a Fire
 * message arrives, at most once per reload period. Start records the prefab's scale and picks an
 * owner, and Update counts the reload clock down. Fire pushes the copy through a Rigidbody impulse
 * or a RigidbodyLite velocity, adds the owner's velocity, and gives the projectile its owner and
 * side.
 */
using UnityEngine;

public class ProjectileLauncher : MonoBehaviour
{


    public GameObject projectile;

    public bool enemyMode;
    public Vector3 bulletScale;
    /// <summary>
    /// Prefab scale captured in Start; Fire multiplies it component-wise by bulletScale, so a
    /// prefab scale of (2,2,2) times (1,0.5,1) gives (2,1,2).
    /// </summary>
    private float origXScale;
    private float origYScale;
    private float origZScale;

    public GameObject myMaster;
    public float launchForce = 10;
    public float reloadTime = 1;
    /// <summary>
    /// Seconds left until the next shot; Fire only launches at zero or below, and then resets this
    /// to reloadTime.
    /// </summary>
    private float gunClock = 0;


    // Use this for initialization
    void Start()
    {
        if (bulletScale == Vector3.zero)
        {
            bulletScale = new Vector3(1, 1, 1);
        }

        if (myMaster == null)
        {
            // An unset owner falls back to the top of the hierarchy, so a launcher on a child of a
            // unit credits that unit.
            myMaster = transform.root.gameObject;
        }

        if (projectile != null)
        {
            origXScale = projectile.transform.localScale.x;
            origYScale = projectile.transform.localScale.y;
            origZScale = projectile.transform.localScale.z;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gunClock > 0)
        {
            gunClock -= Time.deltaTime;
        }
    }



    /// <summary>
    /// Reached by name through a Fire message, such as the one RTSUnit.FireWeapon broadcasts to a
    /// unit and its children.
    /// </summary>
    void Fire()
    {
        if (projectile != null)
        {

            if (gunClock <= 0)
            {
                Debug.Log("ProjectileLauncher:ZZ");
                GameObject bullet = (GameObject)Instantiate(projectile, transform.position, transform.rotation);

                if (bullet.rigidbody != null)
                {
                    bullet.rigidbody.AddForce(transform.forward * launchForce, ForceMode.Impulse);
                    bullet.transform.localScale = new Vector3(origXScale * bulletScale.x, origYScale * bulletScale.y, origZScale * bulletScale.z);
                }

                if (bullet.GetComponent<RigidbodyLite>() != null)
                {
                    bullet.GetComponent<RigidbodyLite>().velocity = transform.forward * launchForce;
                    bullet.GetComponent<RigidbodyLite>().moving = true;

                }


                if (myMaster != null)
                {
                    bullet.GetComponent<Projectile>().myMaster = myMaster;
                    // Keeps the new projectile from colliding with its own owner.
                    Physics.IgnoreCollision(bullet.gameObject.collider, myMaster.collider);
                    bullet.GetComponent<Projectile>().enemyMode = enemyMode;
                    if (myMaster.rigidbody != null)
                    {
                        if (bullet.GetComponent<RigidbodyLite>() != null)
                        {
                            bullet.GetComponent<RigidbodyLite>().velocity += myMaster.rigidbody.velocity;
                        }

                        if (bullet.rigidbody != null)
                        {
                            bullet.rigidbody.AddForce(myMaster.rigidbody.velocity, ForceMode.Impulse);
                        }
                    }

                }


                gunClock = reloadTime;
                Debug.Log("ProjectileLauncher.Fire():" + gameObject.name);
            }
        }
    }

}
