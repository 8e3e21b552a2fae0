/*
 * Runs one unit's battlefield behaviour each frame: picking and dropping targets, aiming, turning
 * anger into a firing urge, chasing, backing off, retreating to safe zones when outnumbered,
 * patrolling and following a leader. The steps mostly communicate through shared fields:
 * currentPost, attackTarget, anger, retreating and chasing. Because of this, the fixed call order
 * in Update decides which step's navigation destination wins. Guns are reached by a broadcast Fire
 * message. Trigger contacts with patrol points and safe-zone waypoints advance the route or end a
 * retreat.
 */
using UnityEngine;

/// <summary>
/// Start caches these required components in the qac fields; the healer and targeting sphere are
/// optional lookups that may stay null, which switches off the steps that use them.
/// </summary>
[System.Serializable]

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Killable))]
[RequireComponent(typeof(RTSUtilities))]

public class RTSUnit : MonoBehaviour
{
    public bool structureMode = false;
    public bool isLandUnit = true;

    /// <summary>
    /// Answers the ally and enemy questions; without a commander, every IsEnemy and IsAlly call
    /// returns false.
    /// </summary>
    public RTSUnitCommander commander;

    public GameObject heroCursor;
    public GameObject moveCommandBeacon;
    public GameObject attackTargetCommandBeacon;

    public string unitType = string.Empty;

    public float size = 1.0f;
    public float height = 1.0f;
    public RTSUnit followTarget;
    public float followTargetArrivalDistance = 1.0f;
    private Vector3 prevFollowPos = Vector3.zero;
    public float followRandOffset = 5.0f;
    public Vector3 followPosOffset;

    /// <summary>
    /// Spot the agent returns to whenever nothing else steers it; move beacons, the hero cursor,
    /// patrol points, following and StopPatrolling all rewrite it.
    /// </summary>
    public Vector3 currentPost;
    public RTSPatrolPoint wayPoint = null;
    public bool reverseWaypointOrder = false;

    public RTSUnit attackTarget;
    public bool autoTarget = true;
    /// <summary>
    /// RTSGun clears this the first time the unit is provoked, so automatic retaliation happens
    /// only once.
    /// </summary>
    public bool returnFire = true;
    public bool call4HelpWhenHit = false;
    public int minCombatHealth = 5;

    public int threatRating = 1;
    public int bravery = 2;
    private Vector3 prevPosition;
    private Vector3 prevPost;
    private RTSUnit prevFollowTarget;
    private bool followChangeSwitch;
    public GameObject weapon;
    public float maxAttackRange = 15.0f;
    public float minAttackRange = 5.0f;
    public float maxChaseRange = 25.0f;
    public float minChaseRange = 10.0f;
    public bool chaseTarget = true;
    private float firingUrge = 0;
    public float firingUrgeThreshold = 0.2f;
    public float firingUrgeIncrement = 3;
    /// <summary>
    /// Raised while a target is in range, when provoked, while retreating and while backing away.
    /// It drains 1 per second in HandleTargetAttack, and Retreat resets it to zero.
    /// </summary>
    private float anger = 0;

    public string[] targetPriorityList;
    private bool retreating;
    private bool chasing;
    public RTSWayPoint safeZone;
    public bool isRetreating()
    {
        return retreating;
    }

    [System.NonSerialized]
    public CharacterController qacCharConn;
    [System.NonSerialized]
    public RTSTargetingSphere qacTargetingSphere;
    [System.NonSerialized]
    public Transform qacTransform;
    [System.NonSerialized]
    public NavMeshAgent qacNavMeshAgent;
    [System.NonSerialized]
    public Killable qacKillable;
    [System.NonSerialized]
    public RTSHealer qacRTSHealer;

    /// <summary>
    /// Starts at 10000, far beyond the default ranges. Update refreshes both distances only while a
    /// target exists, so a target picked up during this frame's TargetCheck is judged on the old
    /// values until the next frame.
    /// </summary>
    public float distance2Target;
    public float distance2PostFrmTarget;

    private Vector3 originalPos;
    private Quaternion originalRot;

    void Start()
    {

        distance2Target = 10000;
        distance2PostFrmTarget = 0;
        qacTransform = transform;
        qacNavMeshAgent = GetComponent<NavMeshAgent>();
        qacKillable = GetComponent<Killable>();
        qacRTSHealer = GetComponent<RTSHealer>();
        qacCharConn = GetComponent<CharacterController>();
        qacTargetingSphere = GetComponentInChildren<RTSTargetingSphere>();

        currentPost = qacTransform.position;

        if (unitType == string.Empty)
        {
            unitType = name;
        }

        if (structureMode)
        {
            originalPos = transform.position;
            originalRot = transform.rotation;
        }

    }

    /// <summary>
    /// Asks the commander to schedule a rebuild of its army list whenever this unit is disabled.
    /// </summary>
    void OnDisable()
    {
        if (commander != null)
        {
            commander.ScheduleListArmy();
        }
    }

    private bool findNewWaypointSwitch;
    /// <summary>
    /// Targeting and the health and odds checks run first, so the retreat decision is settled
    /// before attacking, chasing and patrolling, which are skipped while retreating. Retreat,
    /// following and the hero cursor run after them and can overwrite the destination those steps
    /// set.
    /// </summary>
    void Update()
    {

        if (attackTarget != null)
        {
            distance2Target = Vector3.Distance(qacTransform.position, attackTarget.transform.position);
            distance2PostFrmTarget = Vector3.Distance(currentPost, attackTarget.transform.position);

            if (!chaseTarget)
            {
                chasing = false;
            }
        }

        if (moveCommandBeacon != null)
        {
            currentPost = moveCommandBeacon.transform.position;
            followTarget = null;

        }

        TargetCheck();
        AimAtTarget();
        HealthCheck();
        FightOrFlight();
        if (!retreating)
        {
            HandleTargetAttack();
            HandleChase();
            HandlePatrolPoints();
        }
        HandleRetreat();
        HandleFollowTarget();

        // An active hero cursor comes last among the movement steps, so it overrides every post
        // set earlier in the frame.
        if (heroCursor != null)
        {
            if (heroCursor.activeInHierarchy)
            {
                currentPost = heroCursor.transform.position;
                GoToCurrentPost();
            }
        }

        if (structureMode)
        {
            transform.rotation = originalRot;
            transform.position = originalPos;
            qacNavMeshAgent.acceleration = 0;
            qacNavMeshAgent.speed = 0;
        }
        prevPost = currentPost;
    }

    void OnDrawGizmosSelected()
    {
    }

    /// <summary>
    /// Broadcasts Fire to this object and its children only when the target lies between the two
    /// range bounds. With the defaults, a target 3 or 20 units away is not shot, and one at 10 is.
    /// Callers must make sure attackTarget is set.
    /// </summary>
    public void FireWeapon()
    {
        if (weapon != null)
        {
            distance2Target = Vector3.Distance(qacTransform.position, attackTarget.transform.position);

            if ((distance2Target <= maxAttackRange) && (distance2Target >= minAttackRange))
            {

                BroadcastMessage("Fire", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void SetDestinationAsCurrentPost()
    {
        currentPost = qacNavMeshAgent.destination;
    }

    public void GoToCurrentPost()
    {
        qacNavMeshAgent.destination = currentPost;
    }

    public void Halt()
    {
        qacNavMeshAgent.destination = qacTransform.position;
    }


    public void IncreaseAnger(float angrInc)
    {
        anger += angrInc;
    }

    public bool IsEnemy(GameObject unit)
    {
        if (commander != null)
        {
            return (commander.IsEnemy(unit));
        }
        return false;
    }
    public bool IsEnemy(RTSUnit unit)
    {
        if (commander != null)
        {
            return (commander.IsEnemy(unit));
        }
        return false;
    }
    public bool IsAlly(GameObject unit)
    {
        if (commander != null)
        {
            return (commander.IsAlly(unit));
        }
        return false;
    }
    public bool IsAlly(RTSUnit unit)
    {
        if (commander != null)
        {
            return (commander.IsAlly(unit));
        }
        return false;
    }

    /// <summary>
    /// Retreats only when health is at or below minCombatHealth while the unit is still angry;
    /// Retreat itself does nothing without a safe zone.
    /// </summary>
    private void HealthCheck()
    {
        if (qacKillable.health <= minCombatHealth)
        {
            if (anger > 0)
            {
                Retreat();
            }
        }

    }
    /// <summary>
    /// Example: enemy threat 6, own rating 1 and ally threat 2 give 3, which meets bravery 2, so
    /// the unit retreats. A lower result ends a retreat only if health is above minCombatHealth.
    /// </summary>
    private void FightOrFlight()
    {

        if (qacTargetingSphere != null)
        {
            if ((qacTargetingSphere.getEnemyThreatRating() - threatRating - qacTargetingSphere.getAllyThreatRating()) >= bravery)
            {
                Retreat();
            }
            else if (qacKillable.health > minCombatHealth)
            {
                retreating = false;
            }
        }
    }
    /// <summary>
    /// Returns true when the retreat condition holds, or when there is no targeting sphere;
    /// HandleRetreat keeps fleeing while this is true.
    /// </summary>
    private bool CheckFightingChance()
    {
        if (qacTargetingSphere != null)
        {
            if ((qacTargetingSphere.getEnemyThreatRating() - threatRating - qacTargetingSphere.getAllyThreatRating()) >= bravery)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Drops the target, resets anger, destroys any move beacon and heads for the safe zone; with
    /// no safe zone the call changes nothing.
    /// </summary>
    public void Retreat()
    {
        if (safeZone != null)
        {
            attackTarget = null;
            qacNavMeshAgent.destination = safeZone.transform.position;
            anger = 0;
            if (moveCommandBeacon != null)
            {
                Destroy(moveCommandBeacon);
            }
            retreating = true;
        }
    }

    public void TargetCheck()
    {

        TargetCheckRTSUnit();

        if ((qacRTSHealer != null) && (attackTarget == null))
        {
            qacRTSHealer.TargetCheck();
        }
    }

    /// <summary>
    /// Keeps or drops the current target, or acquires one when there is none and the unit is not
    /// retreating.
    /// </summary>
    public void TargetCheckRTSUnit()
    {

        if (attackTarget != null)
        {
            if (autoTarget && !retreating)
            {

                if (distance2Target <= maxAttackRange)
                {
                    // Adds 2 anger for every frame the target stays in attack range, which keeps
                    // the firing urge building.
                    anger += 2;
                }
                else
                {
                    if (!chaseTarget)
                    {
                        attackTarget = null;
                        TargetFirstYouCanFind();
                    }
                }


                if (chaseTarget && (moveCommandBeacon == null))
                {
                    // The chase leash is measured from the post. With maxChaseRange 25, a target
                    // 30 units from the post is dropped. A target inside the leash that is 12
                    // units from the unit starts a chase, since 12 >= minChaseRange 10.
                    if (distance2PostFrmTarget >= maxChaseRange)
                    {
                        attackTarget = null;
                        chasing = false;
                    }
                    else if (distance2Target >= minChaseRange)
                    {
                        chasing = true;
                    }
                }
            }
        }
        else if (((qacTargetingSphere != null) && (attackTarget == null)) && !retreating)
        {
            if (qacTargetingSphere.enemyList.Length > 30 )
            {
                TargetFirstYouCanFind();
            }
            else
            {
                TargetClosestYouCanFind();
            }
        }
    }

    /// <summary>
    /// Takes the first listed enemy within reach and stops looking; null entries are skipped. Reach
    /// is maxAttackRange plus maxChaseRange when chasing is allowed, 15 + 25 = 40 by default, and
    /// 15 otherwise.
    /// </summary>
    private void TargetFirstYouCanFind()
    {
        
        for (int i = 0; ((i < qacTargetingSphere.enemyList.Length) && (attackTarget == null)); i++)
        {

            RTSUnit enemy = qacTargetingSphere.enemyList[i];
            if (enemy != null)
            {
                float maxR = maxAttackRange;
                if (chaseTarget)
                {
                    maxR += maxChaseRange;
                }
                if (Vector3.Distance(enemy.qacTransform.position, qacTransform.position) <= maxR)
                {
                    attackTarget = qacTargetingSphere.enemyList[i];
                }
            }
        }
    }

    private void TargetClosestYouCanFind()
    {

        TargetFirstYouCanFind();
    }

    /// <summary>
    /// Fires before the urge is updated. While the unit is angry, the urge gains 3 per second and
    /// loses 1, a net 2 per second, so from zero it passes the 0.2 threshold after about 0.1
    /// seconds.
    /// </summary>
    private void HandleTargetAttack()
    {
        if (attackTarget != null)
        {
            if (firingUrge > firingUrgeThreshold)
            {
                FireWeapon();
            }
        }

        if (anger > 0)
        {
            firingUrge += Time.deltaTime * firingUrgeIncrement;
            anger -= Time.deltaTime;
        }

        if (firingUrge > 0)
        {
            firingUrge -= Time.deltaTime;
        }
    }

    private void AimAtTarget()
    {
        if (weapon != null)
        {
            if (attackTarget != null)
            {
                weapon.transform.LookAt(attackTarget.transform.position);

            }
            else
            {
                // Without a target, the weapon eases back toward the body's facing, closing a 1.5
                // × deltaTime fraction of the remaining turn each frame.
                weapon.transform.rotation = Quaternion.Lerp(weapon.transform.rotation, transform.rotation, 1.5f * Time.deltaTime);
            }

        }
    }

    float coinFlip()
    {
        if (Random.value > 0.5)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Handles the Damage message that RTSGun broadcasts; the amount is ignored here, and help is
    /// called only if this unit already has a target.
    /// </summary>
    void Damage(int dmg)
    {
        if (call4HelpWhenHit && (attackTarget != null))
        {
            CallForHelp();
        }
    }

    /// <summary>
    /// Every nearby ally with a navigation agent gets this unit's target, replacing whatever it was
    /// attacking.
    /// </summary>
    void CallForHelp()
    {
        if (qacTargetingSphere != null)
        {

            foreach (RTSUnit ally in qacTargetingSphere.allyList)
            {
                if ((ally != null) && (ally.qacNavMeshAgent != null))
                {
                    ally.attackTarget = attackTarget;
                }
            }
        }
    }

    /// <summary>
    /// Picks a fresh random spot around the leader when the leader has finished its path and moved
    /// since last frame, or when the leader changed. Otherwise, it re-aims at the old offset only
    /// while the leader is travelling and is farther than (arrival + offset) × 1.5, which is 9
    /// units with the defaults.
    /// </summary>
    private void HandleFollowTarget()
    {
        if (followTarget != null)
        {
            qacNavMeshAgent.stoppingDistance = followTargetArrivalDistance;
            float dist = Vector3.Distance(qacTransform.position, followTarget.qacTransform.position);

            if (((followTarget.qacNavMeshAgent.remainingDistance <= 0) && (prevFollowPos != followTarget.qacTransform.position)) || (prevFollowTarget != followTarget))
            {
                followPosOffset = randomV3Offset(qacTransform, followRandOffset);
                currentPost = followTarget.qacTransform.position + followPosOffset;
            }
            else if ((followTarget.qacNavMeshAgent.remainingDistance > 0) && (dist > (followTargetArrivalDistance + followRandOffset) * 1.5f))
            {
                currentPost = followTarget.qacTransform.position + followPosOffset;
            }


            GoToCurrentPost();
            prevFollowPos = followTarget.qacTransform.position;
        }
        else
        {
            qacNavMeshAgent.stoppingDistance = 0;
            prevFollowPos = Vector3.zero;
        }
        prevFollowTarget = followTarget;
    }
    /// <summary>
    /// Steers toward the current patrol point when no beacon or target interferes. While a beacon
    /// exists, a unit that already has a patrol point re-picks the nearest one in the whole scene
    /// every frame, ignoring team lists, and heads for it once the beacon is gone.
    /// </summary>
    private void HandlePatrolPoints()
    {

        if (!retreating)
        {
            if ((wayPoint != null) && (moveCommandBeacon == null) && (attackTarget == null))
            {
                qacNavMeshAgent.destination = wayPoint.transform.position;
                currentPost = wayPoint.transform.position;
                findNewWaypointSwitch = false;
            }

            if (moveCommandBeacon != null)
            {
                findNewWaypointSwitch = true;
            }

            if (findNewWaypointSwitch && (wayPoint != null) && (attackTarget == null))
            {
                float minDist = 10000000;
            findNewWaypointSwitch = false;
                RTSPatrolPoint[] pointList = GameObject.FindObjectsOfType(typeof(RTSPatrolPoint)) as RTSPatrolPoint[];
                foreach (RTSPatrolPoint point in pointList)
                {
                    float dist = Vector3.Distance(qacTransform.position, point.transform.position);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        wayPoint = point;
                    }
                }

            }
        }
    }
    /// <summary>
    /// On touching a patrol point open to this unit's tag, moves on to its next node, or to the
    /// previous one in reverse order, and stops patrolling at the route's end. Any such point
    /// counts, not only the current wayPoint.
    /// </summary>
    private void HandlePatrolPoints(Collider other)
    {
        if (!retreating)
        {
            RTSPatrolPoint point = other.gameObject.GetComponent<RTSPatrolPoint>();
            if ((point != null) && (point.inTeamList(tag)))
            {
                if (reverseWaypointOrder)
                {
                    if (!point.isStartNode())
                    {
                        wayPoint = point.prevNode.GetComponent<RTSPatrolPoint>();
                    }
                    else
                    {
                        StopPatrolling();
                    }
                }
                else
                {
                    if (!point.isEndNode())
                    {
                        wayPoint = point.nextNode.GetComponent<RTSPatrolPoint>();

                    }
                    else
                    {
                        StopPatrolling();
                    }
                }
            }
        }
    }

    /// <summary>
    /// While fleeing, keeps heading for the safe zone and gains one anger per frame as long as the
    /// odds stay bad; once they improve and health is above minCombatHealth, the retreat ends.
    /// </summary>
    public void HandleRetreat()
    {
        if (retreating && (safeZone != null))
        {
            if (CheckFightingChance())
            {
                chasing = false;
                qacNavMeshAgent.destination = safeZone.qacTransform.position;
                anger++;

            }
            else if (qacKillable.health > minCombatHealth)
            {
                retreating = false;
            }
        }
    }

    /// <summary>
    /// Reaching the safe zone ends the retreat and moves safeZone to the last neighbour in array
    /// order whose odds are acceptable. If no neighbour qualifies, safeZone becomes null and later
    /// retreats do nothing.
    /// </summary>
    public void HandleRetreat(Collider other)
    {

        RTSWayPoint wp = other.GetComponent<RTSWayPoint>();
        if ((safeZone != null) && (wp != null))
        {
            if (safeZone == wp)
            {
                retreating = false;
                RTSWayPoint wpOld = safeZone;
                safeZone = null;
                foreach (RTSWayPoint wpNew in wpOld.neighbours)
                {
                    if ((wpNew != null) && (wpNew.qacTargetingSphere != null) && (wpNew.qacTargetingSphere.getEnemyThreatRating() - threatRating - wpNew.qacTargetingSphere.getAllyThreatRating() < bravery))
                    {
                        safeZone = wpNew;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Chases while the target is within maxChaseRange plus its size of the post, halts once within
    /// minChaseRange plus its size, and otherwise returns to post. The final step backs away from a
    /// target closer than minAttackRange plus its size.
    /// </summary>
    public void HandleChase()
    {
        if (chasing && (attackTarget != null))
        {

            if ((distance2PostFrmTarget <= (maxChaseRange + attackTarget.size)))
            {
                qacNavMeshAgent.destination = attackTarget.transform.position;
            }
            else
            {
                chasing = false;
                GoToCurrentPost();
            }

            if ((distance2Target <= (minChaseRange + attackTarget.size)))
            {
                chasing = false;
                Halt();
            }
        }
        else
        {
            GoToCurrentPost();
        }

        if ((attackTarget != null) && (distance2Target <= (minAttackRange + attackTarget.size)) && (moveCommandBeacon == null) && (attackTarget != null))
        {
            anger++;
            Vector3 v = attackTarget.transform.position - transform.position;
            // Mirrors the target through the unit, so a unit at (0,0,0) with a target at (3,0,0)
            // gets the destination (-3,0,0).
            qacNavMeshAgent.destination = transform.position - v;
            chasing = false;
        }

    }

    /// <summary>
    /// Enter and stay run the same checks, so they repeat every physics step while the unit is
    /// inside a trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        HandlePatrolPoints(other);
        HandleRetreat(other);
    }
    void OnTriggerStay(Collider other)
    {
        HandlePatrolPoints(other);
        HandleRetreat(other);
    }

    void OnControllerColliderHit(ControllerColliderHit other)
    {
    }

    void OnCollisionEnter(Collision other)
    {
    }

    /// <summary>
    /// Leaves the route and settles at a random spot up to 12 units from the last point along x and
    /// z.
    /// </summary>
    private void StopPatrolling()
    {
        if (wayPoint != null)
        {
            float dx = 12;
            Vector3 randOffset = new Vector3(Random.Range(-dx, dx), 0, Random.Range(-dx, dx));
            currentPost = wayPoint.transform.position + randOffset;
            wayPoint = null;
        }
    }


    private Vector3 randomV3Offset()
    {
        float dx = 12;
        return new Vector3(Random.Range(-dx, dx), transform.position.y, Random.Range(-dx, dx));
    }

    public static Vector3 randomV3Offset(Transform t, float offset)
    {
        float dx = offset;
        return new Vector3(Random.Range(-dx, dx), 0, Random.Range(-dx, dx));
    }

    public static Vector3 randomV3Offset(float offset)
    {
        float dx = offset;
        return new Vector3(Random.Range(-dx, dx), Random.Range(-dx, dx), Random.Range(-dx, dx));
    }


}
