/*
 * Core controller for AI units. It installs a Core asset, taken from the serialized field or the
 * data store, after destroying any previous core object. It then spawns and builds the new core,
 * ends any stun and applies the mission damage modifier. Range, damage and radar overrides are
 * passed to the core object's turret controller components when they exist.
 */
using UnityEngine;

public class AICoreController : CoreController
{
    [SerializeField]
    public Core core;

    [SerializeField]
    bool GetCoreFromDataStore;

    public void BuildCore()
    {
        if (GetCoreFromDataStore)
        {
            BuildCore(Singleton<AIDataStore>.Instance.GetAICore());
        }
        else
        {
            // When the field is empty and the data store is not used, nothing is built.
            if (core == null) { return; }
            BuildCore(core);
        }
    }

    public void BuildCore(Core core)
    {
        //Destroy old core Obj
        GameObject coreObj = GetCoreObject();
        if (coreObj != null)
        {
            // The old core is destroyed through the previous currentCore before it is replaced.
            currentCore.DestroyCore(this);
            Destroy(coreObj ) ;
        }
        //Build new Core
        if (core != null)
        {
            currentCore = core;
        }
        else
        {
            // A null argument falls back to a core from the data store.
            currentCore=Singleton<AIDataStore>.Instance.GetAICore();
        }
        currentCore.SpawnCoreObject(this);
        currentCore.BuildCore(this);
        EndStun();


        // The art is hidden only after the core is built and spawned.
        if (disableCoreSprite) { currentCore.DisableCoreArt(this); }

        OverrideDamage(SceneSingleton<GameMissionManager>.Instance.enemiesDamageModifier);
    }

    public void UnitDestroyed()
    {
        GameObject coreObj = GetCoreObject();
        currentCore.DestroyCore(this);
        EndStun();

        //destory when cores is disabled.
        if (coreObj != null)
        {
            Destroy(coreObj);
        }
    }

    public void UpdateRange(float percent)
    {
        //IF Core Is Turrent, Override Range
        if (coreObject.GetComponent<ProjectileTurretController>()!= null)
        {
            coreObject.GetComponent<ProjectileTurretController>().UpdateRange(percent);
            return;
        }

        if (coreObject.GetComponent<DroneTurretController>() != null)
        {
            // Drones get one and a half times the percent. For example, 0.3 becomes 0.45.
            coreObject.GetComponent<DroneTurretController>().UpdateDronesRange(percent * 1.5f);
        }

    }
    public void OverrideDamage(float percent)
    {
        //IF Core Is Turrent, Override Damage
        if (coreObject.GetComponent<ProjectileTurretController>() != null)
        {
            coreObject.GetComponent<ProjectileTurretController>().OverrideDamageModifer(percent);
        }
    }

    public float GetCoreRadarRange()
    {
        if (currentCore is ProjectileCore projCore1)
        {
            // The range is read from the core's turret index 0.
            return projCore1.GetTurretRange(0);
        }

        // -1 marks cores without a projectile range, and AIFollowingUnit.SetDistances skips them.
        return -1;
    }
    public void OverrideCoreRadar(RadarSystem radarSystem)
    {
        if (coreObject != null)
        {
            if (coreObject.GetComponent<ProjectileTurretController>() != null)
            {
                coreObject.GetComponent<ProjectileTurretController>().OverrideTurretRadar(radarSystem);
            }
        }
    }
}
