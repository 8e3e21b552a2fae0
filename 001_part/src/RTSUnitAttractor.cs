/*
 * Pressing the trigger key rallies the commander's whole army around followTarget. Each unit drops
 * its move beacon, takes a random horizontal offset around the target and is sent there at once.
 * An optional effect spawns at this object's position plus spawnOffset, even without a commander.
 */
using UnityEngine;

public class RTSUnitAttractor : MonoBehaviour
{
    public RTSUnitCommander commander;
    public KeyCode trigger = KeyCode.Space;
    public RTSUnit followTarget;

    public GameObject attractFX;
    public Vector3 spawnOffset;
    public bool clearSelectionsOnAttract;

    Transform qacTransform;

    void Start()
    {
        qacTransform = transform;
        if (followTarget == null)
        {
            followTarget = GetComponent<RTSUnit>();
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(trigger))
        {
            if (commander != null && followTarget != null)
            {
                // Refreshes the army list before walking it.
                commander.ListMyArmy();
                foreach (RTSUnit unit in commander.myArmy)
                {
                    if (unit != null)
                    {
                        // Only the reference is cleared; the beacon object itself is not destroyed
                        // here.
                        unit.moveCommandBeacon = null;
                        unit.followTarget = followTarget;
                        unit.followPosOffset = RTSUnit.randomV3Offset(unit.followRandOffset);
                        // The three-axis offset is flattened so that units spread out horizontally
                        // around the target.
                        unit.followPosOffset.y = 0;
                        unit.currentPost = followTarget.qacTransform.position + unit.followPosOffset;
                        unit.qacNavMeshAgent.destination = unit.currentPost;
                    }
                }
            }


            if (attractFX != null)
            {
                Instantiate(attractFX, transform.position + spawnOffset, transform.rotation);
            }
        }
    }
}
