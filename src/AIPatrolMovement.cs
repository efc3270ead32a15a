/*
 * Moves a patrol squad's anchor transform, which the individual ships follow in formation. Every
 * FixedUpdate it measures the distance to the mission target. It asks the AIPatrolManager to start
 * or stop chasing based on squad detection range, and it despawns the squad when the distance
 * passes the data store's despawn radius. While isChasingPlayer is set, the anchor heads to the
 * target. Otherwise it roams between random points from AIPatrolSpawner, pausing at each one.
 * Squad speed follows the slowest ship in the units list, and the squad is destroyed once that
 * list empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPatrolMovement : MonoBehaviour
{
    private AIPatrolManager aIPatrolManager;
    [SerializeField] private bool isChasingPlayer = default;
    private float squadDetectionRange = default;

    [Space]
    [Header("Roaming")]
    [SerializeField] public Vector3 targetPoint = default;

    /// <summary>
    /// Seconds spent idle at each roaming point before a new one is picked.
    /// </summary>
    [SerializeField] private float waitingTime = default;
    private float waitingTimer = default;

    [SerializeField] private bool isWaiting = default;

    private Transform targetTransform = default;

    [Space]
    [SerializeField] private float maxMovingSpeed = default;
    /// <summary>
    /// Used as a Lerp factor per second, so speed eases toward its goal more quickly in faster
    /// squads.
    /// </summary>
    private float acceleration => maxMovingSpeed / 10;

    [SerializeField] private List<AIPatrolUnitMovement> units = new List<AIPatrolUnitMovement>();

    private float currentMovingSpeed = default;

    private void Start()
    {
        targetTransform = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();

        // Collects every ship under the parent, adding to any entries set in the inspector, and
        // links each to this squad through UpdateMovingSpeed.
        units.AddRange(transform.parent.GetComponentsInChildren<AIPatrolUnitMovement>());
        UpdateMovingSpeed();

        aIPatrolManager = GetComponentInParent<AIPatrolManager>();

        squadDetectionRange = aIPatrolManager.GetSquadDetectionRange();
    }

    private void OnEnable()
    {
        // Runs on each enable, so a reused squad starts with a fresh roaming point.
        GetNextRoamingPoint();
    }

    /// <summary>
    /// Holds the next Time.time at which the despawn distance is checked.
    /// </summary>
    private float raduisCheckTimer = default;

    private void FixedUpdate()
    {
        // Limits the despawn distance check to once every 0.5 seconds.
        if (raduisCheckTimer < Time.time)
        {
            raduisCheckTimer = Time.time + .5f;
            if (Vector3.Distance(transform.position, targetTransform.position) > Singleton<AIDataStore>.Instance.GetDeSpawningRadius())
            {
                aIPatrolManager.DestroyPatrol(false);
            }
        }

        Vector3 targetPos = targetTransform.position;
        float distance = Vector3.Distance(transform.position, targetPos);
        // Evaluated on every FixedUpdate, so the manager is told to start or stop chasing each
        // step, not only when the range is crossed.
        if (distance > squadDetectionRange)
        {
            aIPatrolManager.StopChasingPlayer();
        }
        else
        {
            aIPatrolManager.StartChasingPlayer();
        }

        if (isChasingPlayer)
        {
            // Stops closing in once within the player ship size of the target. Speed then eases to
            // zero, but no further Translate is applied.
            if (distance > SceneSingleton<PlayerManager>.Instance.GetPlayerShipSize())
            {
                currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, maxMovingSpeed, acceleration * Time.fixedDeltaTime);
                transform.Translate((targetPos - transform.position).normalized * currentMovingSpeed * Time.fixedDeltaTime);
            }
            else
            {
                currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, 0, acceleration * Time.fixedDeltaTime);
            }
        }
        else
        {
            // While waiting, the anchor stays still until waitingTimer passes, then
            // GetNextRoamingPoint clears isWaiting.
            if (isWaiting)
            {
                if (waitingTimer < Time.time)
                {
                    GetNextRoamingPoint();
                }
            }
            else
            {
                // Points within 0.5 units count as reached. Arrival starts the wait timer instead
                // of moving further.
                if ((Vector3.Distance(transform.position, targetPoint) > 0.5f))
                {
                    currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, maxMovingSpeed, acceleration * Time.fixedDeltaTime);
                    transform.Translate((targetPoint - transform.position).normalized * currentMovingSpeed * Time.fixedDeltaTime);
                }
                else
                {
                    isWaiting = true;
                    waitingTimer = Time.time + waitingTime;
                }
            }
        }
    }

    /// <summary>
    /// Duplicate ships are logged and ignored, so a ship cannot skew the speed calculation by being
    /// listed twice.
    /// </summary>
    public void AddShip(AIPatrolUnitMovement sm)
    {
        if (units.Contains(sm))
        {
            Debug.LogError(sm.gameObject.name + "is already listed", sm.gameObject);
            return;
        }

        units.Add(sm);

        UpdateMovingSpeed();
    }

    /// <summary>
    /// Removing the last ship destroys the patrol with true, unlike the despawn path in
    /// FixedUpdate, which passes false.
    /// </summary>
    public void RemoveShip(AIPatrolUnitMovement sm)
    {
        if (units.Contains(sm) == false)
        {
            Debug.LogError(sm.gameObject.name + "is NOT listed", sm.gameObject);
            return;
        }

        units.Remove(sm);

        UpdateMovingSpeed();

        if (units.Count == 0)
        {
            aIPatrolManager.DestroyPatrol(true);
        }
    }

    public bool IsChasingPlayer()
    {
        return isChasingPlayer;
    }

    public void SetIsChasingPlayer(bool isChasing)
    {
        isChasingPlayer = isChasing;
    }

    /// <summary>
    /// Besides computing speed, this re-links each unit to this squad, which makes each unit record
    /// its current offset from the anchor. An empty list leaves maxMovingSpeed unchanged.
    /// </summary>
    public void UpdateMovingSpeed()
    {
        if (units.Count == 0)
        {
            return;
        }

        // Starts from a cap of 1000, so the minimum engine power wins. Powers 8 and 12 give 8, and
        // maxMovingSpeed becomes 4.
        float newMaxMovingSpeed = 1000;
        foreach (AIPatrolUnitMovement sm in units)
        {
            sm.SetAIPatrolMovement(this);

            float uMovingSpeed = sm.GetEnginePower();

            if (newMaxMovingSpeed > uMovingSpeed)
            {
                newMaxMovingSpeed = uMovingSpeed;
            }
        }

        maxMovingSpeed = newMaxMovingSpeed * .5f;
    }

    /// <summary>
    /// Clearing isWaiting first means that, with no AIPatrolSpawner present, the squad keeps its
    /// previous targetPoint and heads back to it.
    /// </summary>
    private void GetNextRoamingPoint()
    {
        isWaiting = false;

        if (SceneSingleton<AIPatrolSpawner>.Instance != null)
        {
            targetPoint = SceneSingleton<AIPatrolSpawner>.Instance.GetRandomInsidePos();
        }
    }
}
