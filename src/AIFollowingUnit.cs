/*
 * Unit that follows a target chosen by the player center radar. BuildUnit sets the despawn radius
 * and resets rotation. It subscribes RefreshTarget to player heat changes, derives stopping and
 * action distances from core radar ranges and picks a target. The unit activates at once unless
 * action distance gating is on. FixedUpdate re-targets when the target is lost, destroys the unit
 * beyond the despawn radius and, with gating, switches cores by distance. Both destroy paths
 * unsubscribe the heat handler.
 */
using UnityEngine;

public class AIFollowingUnit : AIUnitController
{
    [SerializeField]
    private float stoppingdDis;
    [Space][Header("Distnaces")] [SerializeField]
    private bool calculateDistances = true;
    [Space] [SerializeField]
    private bool isDisableIfFar = true;
    [Space][Header("Radar")] [SerializeField]
    private RadarConfiguration radarConfiguration;

    /// <summary>
    /// This default of 100 is replaced by the data store value in BuildUnit.
    /// </summary>
    private float deSpawningRadius = 100;

    protected float actionDis;

    Transform targetTransform, aITransform;
    protected AIFollowingUnitMovement aIFollowingUnitMovement;

    [SerializeField]
    private bool UseActionDistance;
    RadarSystem TargetingRadarSystem;
    public override void BuildUnit()
    {
        base.BuildUnit();
        deSpawningRadius = Singleton<AIDataStore>.Instance.GetDeSpawningRadius();
        aITransform = transform;
        aITransform.rotation = Quaternion.identity;

        TargetingRadarSystem = SceneSingleton<PlayerCenterRadar>.Instance.GetRadarSystem(DetectionType.Player);

        aIFollowingUnitMovement = GetComponent<AIFollowingUnitMovement>();

        // The heat subscription is removed in both DestroyUnit and DestroyFarUnit.
        SceneSingleton<GameHeatManager>.Instance.OnPlayerHeatChange += RefreshTarget;

        // Distances are set before the first target is picked.
        SetDistances();


        RefreshTarget();

        if (!UseActionDistance)
        {
            ActivateUnit();
        }
    }

    public void RefreshTarget()
    {
        targetTransform = TargetingRadarSystem.GetTarget(aITransform.position,radarConfiguration);
        aIFollowingUnitMovement.SetMoveTarget(targetTransform);
    }


    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // A missing target is re-queried at once, and the step is skipped if there is still none.
        if ( targetTransform == null )
        {
            RefreshTarget();
            if ( targetTransform == null )
            {
                return;
            }
        }

        var distnace = Vector3.Distance( targetTransform.position, aITransform.position );

        if ( isDisableIfFar && distnace > deSpawningRadius )
        {
            DestroyFarUnit();
            return;
        }

        if (UseActionDistance)
        {
            // This runs every step, so DisableUnit or ActivateUnit is called repeatedly. Overrides
            // must tolerate repeats, as AIBossUnit does with isBossActivated.
            if (distnace > actionDis)
            {
                DisableUnit();
            }
            else
            {
                ActivateUnit();
            }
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
        // The destroy callback fires before the base class handles the far-despawn.
        OnDestroyAction?.Invoke();

        SceneSingleton<GameHeatManager>.Instance.OnPlayerHeatChange -= RefreshTarget;

        base.DestroyFarUnit();
    }

    private void SetDistances()
    {
        if ( !calculateDistances )
        {
            // Without calculation, the action distance is one and a half times the stopping
            // distance. For example, 4 gives 6.
            actionDis = stoppingdDis * 1.5f;
            return;
        }

        // With no cores, both distances keep their current values.
        if( aICoreControllersList.Count == 0 )
        {
            return;
        }

        // 9999 marks that no core range was found yet, and cores reporting -1 are skipped.
        float shortesDistance = 9999;
        foreach( var aICore in aICoreControllersList )
        {
            float distance = aICore.GetCoreRadarRange();
            if( distance != -1 )
            {
                if( distance < shortesDistance )
                {
                    shortesDistance = distance;
                }
            }
        }

        if( shortesDistance != 9999 )
        {
            // For example, a shortest range of 10 sets stopping at 8 and action at 10. If no core
            // reports a range, nothing changes.
            stoppingdDis = shortesDistance * 0.8f;
            actionDis = shortesDistance;
        }

    }


}
