/*
 * Base controller shared by every AI unit. BuildUnit wires the movement component, health,
 * detection layers, cores, an optional central radar and the map icon, then clears any stun.
 * Damage handling calls DestroyUnit, which drops scraps, an explosion and rating, frees the unit's
 * own radar and fires OnDestroyAction. Stun state is shared with AIUnitMovement and the cores, and
 * FixedUpdate ends it by time. Radar ownership is tracked by IsRadarOverriden, so only a radar
 * this unit took from the pool goes back to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The basic unit for all AI controllers.
/// Has the ability to get destroyed and stunned.
/// Setups AI cores.
/// </summary>
public class AIUnitController : MonoBehaviour, IStunnable
{
    protected int ratePrize = 1;
    [SerializeField] protected int scrapsCount = 1;
    [SerializeField] protected float explosionSize = 1;
    [SerializeField] public float formationSize = 1;
    [SerializeField] private bool canBeStunned = true;

    float shakeAmount = AIDataStore.GetAIShakeAmount();

    protected System.Action OnDestroyAction;

    [SerializeField] bool buildOnAwake;

    [Space, Header("AI Faction Data")]
    [SerializeField] protected AIFaction aIFaction;
    [SerializeField] protected AIThreatLevel aIThreatLevel;
    [Space, Header("AI Values")]
    [SerializeField] protected float maxHealth;

    protected DestructibleObject unitObject;
    AIUnitMovement aIUnitMovement;
    AIMapIconController aIMapIconController;
    protected List<AICoreController> aICoreControllersList;

    [Space, Header("Radar Values")]
    [SerializeField] private DetectionType targetDetectionType = DetectionType.Player;

    float stunTimer = 0;
    protected bool isStunned = false;

    DeActivateAfterTime empShockParticle;

    bool isCoresDisabled = false;

    protected RadarSystem radarSystem;
    [SerializeField] RadarConfiguration rct;
    [SerializeField] protected bool AddCenterialzedRadar = false;
    bool IsRadarOverriden = false;

    public void SetOnDestroyAction(System.Action action)
    {
        // This replaces any action set before; it does not add to it.
        OnDestroyAction = new System.Action(action);
    }

    public AIThreatLevel GetAIThreatLevel()
    {
        return aIThreatLevel;
    }

    private void Awake()
    {
        // Only maxHealth is cast, so this is integer division. For example, 250 with a rate of 100
        // gives 2.
        ratePrize = (int)maxHealth / Singleton<RatingDataStore>.Instance.AIHealthToDestructionRate;
    }

    public void SetAIFaction(AIFaction aIFaction)
    {
        this.aIFaction = aIFaction;
    }

    public virtual void BuildUnit()
    {
        // This is reset on every build, so a unit that is used again owns its radar until
        // OverrideRadar is called again.
        IsRadarOverriden = false;

        aIUnitMovement = GetComponent<AIUnitMovement>();
        if (aIUnitMovement != null)
        {
            aIUnitMovement.SetMovement(this);
        }

        unitObject = GetComponent<DestructibleObject>();

        if (unitObject != null)
        {
            unitObject.SetObject(Singleton<DetectionDataStore>.Instance.GetDetectionType(gameObject), transform);
            // DestroyUnit is the death callback. Health is the mission's enemiesHealthModifier
            // applied to maxHealth.
            unitObject.SetObjectHealth(DestroyUnit, null, null, UnityEngineSystem.GetPercent(maxHealth, SceneSingleton<GameMissionManager>.Instance.enemiesHealthModifier));
        }


        targetDetectionType = Singleton<DetectionDataStore>.Instance.GetTargetDetectionType(gameObject);

        aICoreControllersList = GetComponentsInChildren<AICoreController>(true).ToList();


        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            // Each core takes the collision layer that matches the unit's detection type.
            aICoreController.gameObject.layer = Singleton<DetectionDataStore>.Instance.GetLayerNumber(Singleton<DetectionDataStore>.Instance.GetDetectionType(gameObject));
            aICoreController.BuildCore();
        }




        if (AddCenterialzedRadar)
        {
            CreateCenteralizedRadar();
        }


        aIMapIconController = GetComponent<AIMapIconController>();

        if (aIMapIconController != null)
        {
            aIMapIconController.SetUpAIMapIconController(aIFaction, aIThreatLevel);
        }

        // Clears stun state left over from an earlier life of this object.
        EndStun();
    }

    public void SetMaxHealth(float health)
    {
        unitObject.SetMaxHealth(health);
    }

    public void RefreshAIMapIconController(AIFaction newAIFaction = AIFaction.None, AIThreatLevel newAIThreatLevel = AIThreatLevel.None)
    {
        // None means keep the current value. The new values are passed to the icon only and are
        // not stored on the unit.
        if (newAIFaction == AIFaction.None)
        {
            newAIFaction = this.aIFaction;
        }

        if (newAIThreatLevel == AIThreatLevel.None)
        {
            newAIThreatLevel = this.aIThreatLevel;
        }

        if (aIMapIconController != null)
        {
            aIMapIconController.SetUpAIMapIconController(newAIFaction, newAIThreatLevel);
        }
    }

    public void UpdateRange(float percent)
    {
        // With no central radar, each core rescales its own range.
        if (AddCenterialzedRadar == false)
        {
            foreach (AICoreController aICoreController in aICoreControllersList)
            {
                aICoreController.UpdateRange(percent);
            }
            return;
        }

        // A central radar may have been skipped because no core reported a range, so the cores are
        // rescaled instead.
        if (radarSystem == null)
        {
            foreach (AICoreController aICoreController in aICoreControllersList)
            {
                aICoreController.UpdateRange(percent);
            }
            return;
        }


        // The central radar is scaled from the cores' average range rather than its current range,
        // so repeated calls do not compound.
        float newRange = UnityEngineSystem.CalcPercent(GetRadarRange(), percent);
        radarSystem.RescaleRadar(newRange);
    }

    public void OverrideDamage(float percent)
    {
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.OverrideDamage(percent);
        }
    }


    public virtual void DestroyUnit()
    {
        if (radarSystem != null)
        {
            // An overridden radar belongs to another owner and is not returned to the pool, but
            // is let go all the same.
            if (IsRadarOverriden == false)
            {
                MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
            }
            // The reference is cleared in both cases so a rebuilt unit starts without a radar.
            radarSystem = null;
        }

        EndStun();


        // spawn scraps and particles
        SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, scrapsCount, Singleton<AIDataStore>.Instance.GetScrapSpriteList(aIFaction));
        
        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);

        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.Destruction, ratePrize);



        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.UnitDestroyed();
        }


        // The object is deactivated before OnDestroyAction runs, so listeners see an inactive
        // unit.
        gameObject.SetActive(false);
        
        OnDestroyAction?.Invoke();
    }

    /// <summary>
    /// Quiet removal for units out of range. Unlike DestroyUnit, it gives no scraps, no explosion
    /// and no rating, and the base version does not invoke OnDestroyAction.
    /// </summary>
    public virtual void DestroyFarUnit()
    {
        if (empShockParticle != null)
        {
            empShockParticle.DeActivate();
        }
        
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.UnitDestroyed();
        }

        gameObject.SetActive(false);
    }


    public void Stun(float stunDuration)
    {
        if (canBeStunned == false)
        {
            return;
        }

        // Each call overwrites the end time rather than keeping the later one. A 2 second stun at
        // time 10 ends after time 12.
        stunTimer = Time.time + stunDuration;

        // A unit with no cores shows one EMP particle. Units with cores pass the stun to their
        // cores instead.
        if (GetCoresCount() == 0 && empShockParticle == null)
        {
            empShockParticle = ParticlesSystem.PlayEMPShockParticle(transform, stunDuration);
        }
        else
        {
            StunCores(stunDuration);
        }

        if (empShockParticle != null)
        {
            empShockParticle.SetDuration(stunDuration);
        }

        isStunned = true;

        if (aIUnitMovement != null)
        {
            aIUnitMovement.Stun();
        }
    }

    public bool IsStunned()
    {
        return isStunned;
    }

    public void EndStun()
    {
        if (empShockParticle != null)
        {
            empShockParticle.DeActivate();
        }
        empShockParticle = null;

        isStunned = false;
        

        if (aIUnitMovement != null)
        {
            aIUnitMovement.EndStun();
        }
    }


    public virtual void FixedUpdate()
    {
        if (isStunned)
        {
            // Once stunned, nothing after this check runs until the timer has passed.
            if (stunTimer < Time.time)
            {
                EndStun();
            }
            return;
        }        
    }

    public void StunCores(float stunDuration)
    {
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.Stun(stunDuration);
        }
    }



    public void DisableCores()
    {
        // The flag makes disabling and activating idempotent. It starts false, so ActivateCores on
        // a fresh unit does nothing.
        if (isCoresDisabled)
        {
            return;
        }

        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.DisableCore();
        }

        isCoresDisabled = true;
    }

    public void ActivateCores()
    {
        if (!isCoresDisabled)
        {
            return;
        }

        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.ActivateCore();
        }

        isCoresDisabled = false;
    }


    public float GetCoresCount()
    {
        return aICoreControllersList.Count;
    }





    public void ClearRadar()
    {
        radarSystem = null;
    }

    public void OverrideRadar(RadarSystem overrideRadarSystem)
    {
        // The unit's own radar goes back to the pool before the outside radar is taken, and the
        // flag set below stops DestroyUnit from pooling the outside one.
        if (radarSystem != null)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
            radarSystem = null;
        }

        radarSystem = overrideRadarSystem;

        // let the cores know of the overridden radar
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.OverrideCoreRadar(radarSystem);
        }

        IsRadarOverriden = true;
    }

    public void CreateCenteralizedRadar()
    {
        // get the aivg cores radar range
        // there must always be one core on the ai

        float radarRange = GetRadarRange();

        // Zero means no core reported a range, so no central radar is created.
        if (radarRange == 0)
        {
            return;
        }

        // setup the ai radar
        ActivateRadar(radarRange, targetDetectionType, rct);

        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            // coucple each aicore with the team radar
            aICoreController.OverrideCoreRadar(radarSystem);
        }
    }

    public void ActivateRadar(float turretRange, DetectionType radarDetectionType, RadarConfiguration rct)
    {
        // if there is already a radar system, then use that one
        if (radarSystem != null)
        {
            // An existing radar, whether pooled or overridden, is kept, and the range and
            // detection arguments are ignored.
            return;
        }

        // setup a new radar system
        radarSystem = MasterPool.Get(PrefabTypes.ShipSystem_Radar, transform).GetComponent<RadarSystem>();
        // The radar is pulled from the pool as a child of this unit.
        radarSystem.SetRadarSystem(turretRange, radarDetectionType, null, rct);
    }

    float GetRadarRange()
    {
        // goes through every core and finds the radar range
        // returns the average to be used as the override

        int count = 0;
        float sum = 0;

        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            float coreRange = aICoreController.GetCoreRadarRange();

            // A range of -1 is excluded from the average. For example, cores with 4, -1 and 6 give
            // (4 + 6) / 2 = 5.
            if (coreRange != -1)
            {
                sum += coreRange;
                count++;
            }
        }

        if (count != 0)
        {
            return sum / count;
        }

        return 0;
    }

    public RadarSystem GetUnitRadarSystem()
    {
        return radarSystem;
    }
}
