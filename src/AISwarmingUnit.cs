using UnityEngine;



/// <summary>
/// AI Swarming Ships.
/// These types of ships are used as scattered spawners, or as a swarm that move around the player.
/// </summary>
[RequireComponent(typeof(AISwarmingUnitMovement))]
public class AISwarmingUnit : AIUnitController
{
    [Header("target transform")]
    [SerializeField] private bool followTransform = false;
    [SerializeField] private Transform BossFleetTransform;

    protected Transform targetTransform;
    private Transform aITransform;
    protected AISwarmingUnitMovement aISwarmingUnitMovement;

    [SerializeField] private float stoppingdDis;
    protected float actionDis;
    [SerializeField] bool UseActionDistance;

    [Space]
    [Header("Distnaces")]
    [SerializeField] private bool calculateDistances = true;

    [Space]
    [SerializeField] private bool isDisableIfFar = true;
    private float deSpawningRadius = 100;

    [Space]
    [Header("Radar")]
    [SerializeField] RadarConfiguration radarConfiguration;
    RadarSystem TargetingRadarSystem;


    public void SetBossFleetTransform(Transform bossFleetTransform)
    {
        BossFleetTransform = bossFleetTransform;
        // Snapping to the fleet position first keeps the ship from starting far away and lunging
        // toward it.
        transform.position = BossFleetTransform.position; // needed to avoid bug with the moving ship high initial velocity

        followTransform = true;
        calculateDistances = false;
        // A stopping distance of 0.5 gives an action distance of 0.75 in SetDistances.
        stoppingdDis = 0.5f;    // value is no longer needed to be calculated
    }

    public override void BuildUnit()
    {
        base.BuildUnit();
        
        deSpawningRadius = Singleton<AIDataStore>.Instance.GetDeSpawningRadius();
        aITransform = transform;

        // BuildUnit must run before RefreshTarget, because RefreshTarget uses this radar and the
        // movement component.
        TargetingRadarSystem = SceneSingleton<PlayerCenterRadar>.Instance.GetRadarSystem(DetectionType.Player);

        aISwarmingUnitMovement = GetComponent<AISwarmingUnitMovement>();

        // Removed again in DestroyUnit and DestroyFarUnit, so pooled ships do not keep retargeting
        // after they are gone.
        SceneSingleton<GameHeatManager>.Instance.OnPlayerHeatChange += RefreshTarget;

        SetDistances();
        RefreshTarget();
        
        // if UseActionDistance is true, then disable ship in update if it's further away from action distance.
        // else, don't disable outside action range
        if (!UseActionDistance)
        {
            ActivateUnit();
        }

    }


    public void RefreshTarget()
    {
        if (followTransform)
        {
            targetTransform = BossFleetTransform;
        }
        else
        {
            targetTransform = TargetingRadarSystem.GetTarget(aITransform.position, radarConfiguration);
        }

        aISwarmingUnitMovement.SetMoveTarget(targetTransform);
    }



    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // If no target is found, the unit skips the distance, movement and action checks this step
        // but keeps rotating with its last movement state.
        if (targetTransform == null)
        {
            RefreshTarget();
            if (targetTransform == null)
            {
                return;
            }
        }

        float dis = Vector3.Distance(targetTransform.position, aITransform.position);

        // Despawns without the destroy effects or the rating reward.
        if (isDisableIfFar && dis > deSpawningRadius)
        {
            DestroyFarUnit();
            return;
        }

        aISwarmingUnitMovement.SetIsMoving(dis > stoppingdDis);


        // if using Action Dis, check if ship is within action dis.
        // else, have no action dis, treat ship as always being in action.
        if (UseActionDistance)
        {
            // DisableUnit and ActivateUnit are called every step, and the flag in the core methods
            // makes repeat calls do nothing.
            if (dis > actionDis)
            {
                DisableUnit();
                return;
            }
            ActivateUnit();
        }

    }

    protected virtual void DisableUnit()
    {
        DisableCores();
    }

    protected virtual void ActivateUnit()
    {
        ActivateCores();
    }



    public override void DestroyUnit()
    {
        // Destroying a kamikaze ship for any reason still sets off its explosion.
        if (GetComponent<KamikazeTrigger>() != null)
        {
            GetComponent<KamikazeTrigger>().TriggerExplosion();
        }


        SceneSingleton<GameHeatManager>.Instance.OnPlayerHeatChange -= RefreshTarget;
        Singleton<GameAchievementsManager>.Instance?.Add_ShipsDestroyed(1);

        base.DestroyUnit();
    }

    public override void DestroyFarUnit()
    {
        // Far units still invoke the destroy callback, so spawners can count them as gone.
        OnDestroyAction?.Invoke();

        SceneSingleton<GameHeatManager>.Instance.OnPlayerHeatChange -= RefreshTarget;

        base.DestroyFarUnit();
    }



    // calculate and set the stopping and action distances of the ai ship
    void SetDistances()
    {
        // if not calculating distances, then distances are set up in the inspector
        if (calculateDistances == false)
        {
            actionDis = stoppingdDis * 1.5f;
            return;
        }

        if (aICoreControllersList.Count == 0)
        {
            return;
        }

        // 9999 marks that no core has a radar; cores that report -1 are skipped.
        float radarRange = 9999;

        // loop through every core, find the smallest radar range 
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            float coreRange = aICoreController.GetCoreRadarRange();

            if (coreRange != -1 && coreRange < radarRange)
            {
                radarRange = coreRange;
            }
        }


        // if found a valid radar, set the ai stopping and action range
        // actionDis is radar range
        // stoppingdDis is 80% of radar range
        if (radarRange != 9999)
        {
            // For example, a smallest core range of 10 gives a stopping distance of 8 and an
            // action distance of 10, so the ship stays inside its own firing range.
            stoppingdDis = radarRange * .80f;
            actionDis = radarRange;
        }
    }
}
