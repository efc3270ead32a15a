/*
 * Controls the HQ turret built from a chosen core, plus any extra projectile turrets registered
 * with AddTurret. BuildPlayerTurret records the core and runs SetUpTurret, either at once or after
 * the old turret shrinks away. SetUpTurret spawns the turret, decides whether it can be aimed, and
 * applies bonuses through RefreshTurret. In FixedUpdate, the main turret and registered turrets
 * rotate toward the mouse and shoot while control is on. Stun is tracked separately, and it blocks
 * only the main turret.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerTurretManager : SceneSingleton<PlayerTurretManager> {
    private Camera mainCamera;
    private TurretController turretController;
    private ProjectileTurretController projectileTurretController;
    private Core turretCore;
    private CoreController coreController;
    private PlayerCoresManager playerCoresManager;
    private List<ProjectileTurretController> projectileCoresList = new List<ProjectileTurretController>();
    /// <summary>
    /// isActivatable is true only when the HQ turret is a ProjectileTurretController. isStunned is
    /// set by DisableTurret and cleared by ActivateTurret().
    /// </summary>
    private bool isTurretActive = false, isActivatable, isFiring, isStunned;

    void Start() {
        mainCamera = Camera.main;
        playerCoresManager = SceneSingleton<PlayerCoresManager>.Instance;
        projectileCoresList = new List<ProjectileTurretController>();
    }

    public bool IsSameCore(Core core) {
        return core == turretCore;
    }

    public void BuildPlayerTurret(CoreController coreController, Core core) {

        // The first build happens at once. A later build stores the new core first, shrinks the
        // old turret from 1.75 to 0, and runs SetUpTurret as the tween's callback.
        if (turretController == null) {
            turretCore = core;
            this.coreController = coreController;
            SetUpTurret();
        }
        else {
            turretCore = core;
            this.coreController = coreController;
            TweenController.Scale(turretController.transform, 1.75f, 0f, TweenDuration.Very_Short, true, SetUpTurret);
        }
    }

    private void SetUpTurret() {
        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.HQ_Weapon_Change);

        // The core controller's current core is swapped to the turret core for the spawn and
        // build, then restored at the end. The controller therefore keeps its own core.
        Core tempCore = coreController.GetCurrentCore();
        coreController.SetCurrentCore(turretCore);
        GameObject turret = coreController.SpawnNewCoreObject();
        turretController = turret.GetComponent<TurretController>();
        // The turret starts out not player-controlled; ActivateTurret(bool) hands it to the
        // player.
        turretController.BuildTurret(coreController, turretCore);
        turretController.SetIsPlayerControlled(false);
        if (turretController is ProjectileTurretController) {
            projectileTurretController = (ProjectileTurretController)turretController;
            isActivatable = true;
        }
        else {
            projectileTurretController = null;
            isActivatable = false;
        }
        SetCurser();
        RefreshTurret();
        coreController.SetCurrentCore(tempCore);
        TweenController.Scale(turretController.transform, 0f, 1.75f, TweenDuration.Very_Short, true, null);
    }

    public Core GetTurretCore() {
        return turretCore;
    }

    public void RefreshTurret() {
        turretCore.RefreshCore(coreController);
        // For a turret reward, the bonuses are the HQ percentage plus the per-reward percentage
        // times the reward count. For example, damage 0.1 + 0.05 × 3 = 0.25.
        LevelUpReward levelUpReward = Singleton<PlayerDataStore>.Instance.GetLevelUpReward(turretCore);
        if (levelUpReward is TurretLevelUpReward) {
            TurretLevelUpReward turretLevelUpReward = (TurretLevelUpReward)levelUpReward;
            float rewrardCount = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(turretCore);
            UpdateTurretDamage(Singleton<PlayerDataStore>.Instance.GetMainCoreDamagePercent()
                + turretLevelUpReward.DamagePercent * rewrardCount);
            UpdateTurretRateOfFire(Singleton<PlayerDataStore>.Instance.GetMainCoreRateOfFirePercent()
                + turretLevelUpReward.RateOfFirePercent * rewrardCount);
            UpdateTurretRange(Singleton<PlayerDataStore>.Instance.GetMainCoreRangePercent()
                + turretLevelUpReward.RangePercent * rewrardCount);
        }
        else {
            UpdateTurretDamage(Singleton<PlayerDataStore>.Instance.GetMainCoreDamagePercent());
            UpdateTurretRateOfFire(Singleton<PlayerDataStore>.Instance.GetMainCoreRateOfFirePercent());
            UpdateTurretRange(Singleton<PlayerDataStore>.Instance.GetMainCoreRangePercent());
        }
    }

    /// <summary>
    /// This and the next two methods do nothing unless the HQ turret is a projectile turret.
    /// </summary>
    public void UpdateTurretRateOfFire(float percent) {
        if (projectileTurretController != null) {
            projectileTurretController.UpdateRateOfFire(percent);
        }
    }

    public void UpdateTurretDamage(float percent) {
        if (projectileTurretController != null) {
            projectileTurretController.UpdateDamageModifer(percent);
        }
    }


    public void UpdateTurretRange(float percent) {
        if (projectileTurretController != null) {
            projectileTurretController.UpdateRange(percent);
        }
    }

    /// <summary>
    /// BuildPlayerTurret must have run first, because turretController is used without a null
    /// check.
    /// </summary>
    public void DisableTurret() {
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.ShootingDisabled);
        isStunned = true;
        turretController.DisableTurret();
    }

    public void ActivateTurret() {
        // Restores the cursor from isActivatable rather than always showing shooting.
        SetCurser();
        isStunned = false;
        turretController.ActivateTurret();
    }

    private void FixedUpdate() {
        // Registered turrets follow the mouse whenever control is on, even while the HQ turret is
        // stunned.
        if (isTurretActive) {
            foreach (ProjectileTurretController projectileCore in projectileCoresList) {
                Vector2 pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                projectileCore.RotateToTarget(pos);
                projectileCore.ShootTurret(projectileCore.IsFiring());
            }
        }
        // The HQ turret needs every condition in CanControlTurret, including not being stunned.
        if (CanControlTurret()) {
            Vector2 pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            projectileTurretController.RotateToTarget(pos);
            projectileTurretController.ShootTurret(projectileTurretController.IsFiring());
        }
    }

    /// <summary>
    /// This overload toggles player control. The parameterless ActivateTurret ends a stun.
    /// </summary>
    public void ActivateTurret(bool isTurretActive) {
        this.isTurretActive = isTurretActive;
        // Control is handed to registered turrets only when the HQ turret is a projectile turret.
        // Turrets added later pick it up on the next call.
        if (isActivatable) {
            turretController.SetIsPlayerControlled(isTurretActive);
            foreach (ProjectileTurretController projectileCore in projectileCoresList) {
                projectileCore.SetIsPlayerControlled(isTurretActive);
            }
        }
    }

    private bool CanControlTurret() {
        return isActivatable && turretController != null && isTurretActive && !isStunned && projectileTurretController != null;
    }

    public void SetCurser() {
        if (isActivatable) {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Shooting);
        }
        else {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.ShootingDisabled);
        }
    }

    public void AddTurret(ProjectileTurretController projectileTurret) {
        // A turret already in the list is not added again, so it is not driven twice per step.
        if (!projectileCoresList.Contains(projectileTurret)) {
            projectileCoresList.Add(projectileTurret);
        }
    }

    public void RemoveTurret(ProjectileTurretController projectileTurret) {
        if (projectileCoresList.Contains(projectileTurret)) {
            projectileCoresList.Remove(projectileTurret);
            // Removed turrets are handed back from player control.
            projectileTurret.SetIsPlayerControlled(false);
        }
    }
}
