/*
 * Runs a shooting drone. It finds a target through the radar system for its detection type and
 * flies to it. Within action range, StartDroneAction sets isShooting. PlayDroneAction then fires
 * whenever the timer allows, and sends the drone home once the target is farther than droneRange
 * from the dock. Each projectile carries damageModifier, which SetDrone picks by detection type
 * and RefreshDrone recomputes from player data and level-up rewards.
 */
using UnityEngine;

public class ProjectileDroneController : DroneController
{
    #region Bool
    private bool isShooting;
    #endregion

    #region Floats
    private float timer;

    //Damage
    private float droneRateOfFire;
    private float damageModifier = 1;
    #endregion

    #region Scrips
    private Projectile droneProjectile;
    private ProjectileDrone projectileDrone;
    private RadarSystem radarSystem;
    #endregion

    #region Sets
    public override void SetDrone(Transform dockPoint,
                                 Drone drone,
                                 ChipsContainer droneChipsContainer,
                                 DetectionType droneTargetDetectionType)
    {
        base.SetDrone(dockPoint, drone, droneChipsContainer, droneTargetDetectionType);

        projectileDrone = (ProjectileDrone)drone;

        droneRateOfFire = projectileDrone.GetDroneRateOfFire();

        // For a player-layer detection type, the mission's enemy damage modifier applies.
        // Otherwise the player's modifier applies.
        if (Singleton<DetectionDataStore>.Instance.IsPlayerLayer(droneTargetDetectionType))
        {
            damageModifier = SceneSingleton<GameMissionManager>.Instance.enemiesDamageModifier;
        }
        else
        {
            damageModifier = PlayerDataStore.GetDamageModifier();
        }

        droneProjectile = projectileDrone.droneProjectile;

        // Cached once per drone, and RefreshTarget queries it.
        radarSystem = playerCenterRadar.GetRadarSystem(droneTargetDetectionType);
    }
    #endregion

    #region Virtual
    public override Transform RefreshTarget()
    {
        return radarSystem.GetTarget(droneTransform.position, droneRadarConfiguration, null, droneRange);
    }

    public override void RefreshDrone(ChipsContainer droneChipsContainer)
    {
        base.RefreshDrone(droneChipsContainer);

        float coresDamagePercent = PlayerDataStore.Instance.GetCoresDamagePercent();
        float coresROFPercent = PlayerDataStore.Instance.GetCoresRateOfFirePercent();

        DroneLevelUpReward droneLevelUpReward = PlayerDataStore.Instance.GetLevelUpReward(drone);

        if (droneLevelUpReward != null)
        {
            float levelUpRewardsCount = PlayerDataStore.Instance.GetLevelUpRewardsCount(droneLevelUpReward);
            float droneEfficiencyPercent = droneLevelUpReward.efficiencyPercent * levelUpRewardsCount;

            // The efficiency bonus is added to both percents. For example, 10 percent core damage
            // plus efficiency 5 × 2 rewards gives 20.
            coresDamagePercent += droneEfficiencyPercent;
            coresROFPercent += droneEfficiencyPercent;
        }

        // Computed from the player's damage modifier and the combined percent.
        damageModifier = UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), coresDamagePercent);

        droneRateOfFire = projectileDrone.GetDroneRateOfFire(coresROFPercent);
    }
    #endregion

    #region Actions
    public override void StartDroneAction()
    {
        isShooting = true;
    }
    public override void StopDroneAction()
    {
        isShooting = false;
    }
    public override void PlayDroneAction()
    {
        ShootTurret();

        // The leash is measured from the dock point, not from the drone. For example, with a range
        // of 8, a target 9 units from the dock sends the drone home.
        if(Vector3.Distance(moveTargetTransform.position, dockPoint.position) > droneRange)
        {
            GetBackToTurret();
        }
    }

    public void ShootTurret()
    {
        if (isShooting && TimeToShoot())
        {
            FireProjectile();
        }
    }

    public void FireProjectile()
    {
        if (moveTargetTransform == null)
        {
            // With no target, the drone starts a new search instead of firing.
            StartTargetRefreshingCoroutines();
            return;
        }

        audioManager.PlaySFX(audioClipType);

        // Spawned with a default rotation. RotateToTarget aims the projectile afterward.
        GameObject projectileGameObject = MasterPool.GetPos(droneProjectile.projectilePrefab, droneTransform.position, default(Quaternion));
        ProjectileController projectileController = projectileGameObject.GetComponent<ProjectileController>();

        projectileController.SetProjectile(
                                    droneProjectile,
                                    droneTargetDetectionType,
                                    droneChipsContainer,
                                    null);

        projectileController.SetDamageModifier(damageModifier);

        projectileController.RotateToTarget(moveTargetTransform.position);
    }
    #endregion

    #region Shooting Methods
    private bool TimeToShoot()
    {
        if (timer < Time.time)
        {
            // timer holds the next allowed shot time, and droneRateOfFire is added as seconds.
            // Because timer starts at 0, the first shot is immediate. At time 5 with a rate of
            // 0.5, the next shot comes after 5.5.
            timer = Time.time + droneRateOfFire;
            return true;
        }

        return false;
    }
    #endregion
}
