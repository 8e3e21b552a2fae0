/*
 * Instant-hit weapon for an RTS unit. Fire runs when the owning unit broadcasts a Fire message; it
 * damages the owner's current attack target by message, may provoke that target into attacking
 * back, and starts two timers. Each frame, Update counts the reload clock down. While the flash
 * timer is positive, Update shows the muzzle flash, stretches a laser beam from the gun to the
 * target and plays the shot sound; once the timer runs out, it hides the effects and stops the
 * sound.
 */
using UnityEngine;

public class RTSGun : MonoBehaviour
{

    public RTSUnit myMaster;
    public float reloadTime = 1;
    public int damage = 1;
    public GameObject muzzleFlash;
    public GameObject laserBeam;
    private float gunClock;
    private float muzzleFlashClock;

    private RTSUnit qacAttackTarget;
    private Killable qacRTSAttackTargetKillable;
    private LineRenderer qacLaserBeam;
    private Transform qacTransform;
    private AudioSource qacAudio;

    /// <summary>
    /// Target position saved at the last shot; the beam uses it as its far end if the target is
    /// gone before the flash ends.
    /// </summary>
    Vector3 lastAttackTargetPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        if (transform.root.GetComponent<RTSUnit>() != null)
        {
            myMaster = transform.root.GetComponent<RTSUnit>();
        }

        if ((myMaster != null) && (myMaster.attackTarget != null))
        {
            qacAttackTarget = myMaster.attackTarget.GetComponent<RTSUnit>();
            qacRTSAttackTargetKillable = qacAttackTarget.GetComponent<Killable>();
        }

        if (laserBeam != null)
        {
            qacLaserBeam = laserBeam.GetComponent<LineRenderer>();
        }

        qacTransform = transform;
        qacAudio = audio;
    }

    void Update()
    {
        if (gunClock > 0)
        {
            gunClock -= Time.deltaTime;
        }

        if (muzzleFlashClock > 0)
        {
            laserBeam.active = true;
            muzzleFlash.active = true;
            foreach (Transform child in muzzleFlash.transform)
            {
                child.gameObject.SetActive(true);
            }

            if (qacLaserBeam != null)
            {
  
                qacLaserBeam.SetPosition(0, qacTransform.position);
                if (qacAttackTarget != null)
                {
                    qacLaserBeam.SetPosition(1, qacAttackTarget.qacTransform.position);
                }
                else
                {
                    qacLaserBeam.SetPosition(1, lastAttackTargetPos);
                }
            }


            if ((qacAudio != null) && (!qacAudio.isPlaying))
            {
                qacAudio.Play();
            }

            muzzleFlashClock -= Time.deltaTime;
        }
        else
        {
            laserBeam.active = false;
            muzzleFlash.active = false;
            foreach (Transform child in muzzleFlash.transform)
            {
                child.gameObject.active = false;
            }

            if (qacAudio != null)
            {
                qacAudio.Stop();
            }
   
        }

    }


    /// <summary>
    /// Runs at most once per reloadTime, and each shot keeps the visuals on for 0.75 seconds, so
    /// with reloadTime 1 the beam is hidden for the last quarter second between shots.
    /// </summary>
    private void Fire()
    {

        if ((gunClock <= 0) && (myMaster != null))
        {

            if (myMaster.attackTarget != null)
            {
                qacAttackTarget = myMaster.attackTarget;
                qacRTSAttackTargetKillable = qacAttackTarget.GetComponent<Killable>();
                lastAttackTargetPos = qacAttackTarget.transform.position;
            }

            if (qacAttackTarget != null)
            {
                // Reaches every Damage receiver on the target and its children, including
                // RTSUnit.Damage.
                qacAttackTarget.BroadcastMessage("Damage", damage);

                // Retaliation happens only for an auto-targeting, non-allied, non-retreating
                // target, and only once, because returnFire is cleared here.
                if ((qacAttackTarget.autoTarget) && (!qacAttackTarget.IsAlly(myMaster)) && (qacAttackTarget.returnFire) && (!qacAttackTarget.isRetreating()))
                {
                    qacAttackTarget.returnFire = false;
                    qacAttackTarget.attackTarget = myMaster;
                    qacAttackTarget.IncreaseAnger(1.2f);
                }

            }

            gunClock = reloadTime;
            muzzleFlashClock = 0.75f;
        }
    }
    void OnDrawGizmosSelected()
    {
        if (laserBeam != null)
        {
            laserBeam.active = false;
        }
    }
}
