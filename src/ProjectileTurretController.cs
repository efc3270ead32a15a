/*
 * Base behaviour for turrets that turn toward a target and fire pooled projectiles, with
 * subclasses deciding in ShootTurret when to call FireProjectile. SetTurret reads the core's stats
 * and sets up a pooled radar whose SetTarget callback feeds targetTransform. Each FixedUpdate
 * turns the turret toward that target, marks it as firing once it is within turretErrorAngle, and
 * hands that flag to ShootTurret. FireProjectile plays the shot sound, starts a recoil tween that
 * pauses aiming until it ends, and sets up a projectile from the pool. RefreshTurret applies
 * player and level-up percentages, and the radar can be swapped for a shared one owned elsewhere.
 */
using UnityEngine;
using DG.Tweening;

public abstract class ProjectileTurretController : TurretController
{
    protected ProjectileCore turretCore = null;
    protected Projectile turretProjectile = null;
    protected DetectionType turretTargetDetectionType;
    protected AudioClipTypes fireAudioClipType;
    protected Vector2 targetPosition = Vector2.zero;
    protected float turretRateOfFire = 0f;
    protected float turretRange = 0f;
    protected float turretRotateSpeed = 0f;

    /// <summary>
    /// This is the allowed gap in degrees between facing and aim before firing. The default holds
    /// only until SetTurret copies the core's value.
    /// </summary>
    protected float turretErrorAngle = 2f;
    protected float damageModifier = 1; 
    private GameObject turretRangeObject = null;

    protected AudioManager audioManager;

    private bool isTurretActive = true;

    private bool isFiring = true;
    protected bool isPlayProjectileSound = true;

    protected float timer = 0f;
    private RadarSystem radarSystem;
    /// <summary>
    /// True while radarSystem is a shared radar passed to OverrideTurretRadar rather than one this
    /// turret took from the pool.
    /// </summary>
    private bool IsRadarOverriden = false;


    private bool isRecoiling;
    private Vector3 startPos;
    private float RecoilMaxDistance = TurretsDataStore.GetTurretRecoilRange();
    private float recoilDuration;
    private float recallDuration;

    public abstract void ShootTurret(bool isFiring);

    public override void DestroyTurret()
    {
        if (turretChipsContainer != null && turretChipsContainer.IsChipActivated(ChipTypes.HQControl))
        {
            SceneSingleton<PlayerTurretManager>.Instance.RemoveTurret(this);
        }

        // This turret's callback leaves the radar it holds. A shared radar from OverrideTurretRadar
        // belongs to someone else and is not returned to the pool here.
        if (radarSystem != null)
        {
            radarSystem.RemoveTurretActions(SetTarget);
        }
        if (radarSystem != null && !IsRadarOverriden)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar, false);
            radarSystem = null;
        }
    }

    public override void StunTurret(bool isStunned)
    {
        isTurretActive = !isStunned;
    }

    public override void DisableTurret()
    {
        isTurretActive = false;
    }

    public override void ActivateTurret()
    {
        isTurretActive = true;
    }

    public override void SetTurret(Core core)
    {
        // A shared radar from OverrideTurretRadar is let go, so ActivateRadar below sets up the
        // turret's own radar for this core.
        if (IsRadarOverriden && radarSystem != null)
        {
            radarSystem.RemoveTurretActions(SetTarget);
            radarSystem = null;
        }
        IsRadarOverriden = false;
        audioManager = Singleton<AudioManager>.Instance;
        // Set Core Data
        turretCore = (ProjectileCore)core;

        turretProjectile = turretCore.coreProjectile;
        turretRotateSpeed = turretCore.turretRotateSpeed;
        turretErrorAngle = turretCore.turretErrorAngle;
        turretRateOfFire = turretCore.GetTurretRateOfFire(0);

        // For example, a rate of fire of 1 second gives a 0.25 second kick back and a 0.5 second
        // return.
        recoilDuration = turretRateOfFire * 0.25f;
        recallDuration = turretRateOfFire * 0.5f;

        turretRange = turretCore.GetTurretRange(0);

        damageModifier = 1;

        turretTargetDetectionType = coreController.GetCoreTargetDetectionType();

        // Player-controlled turrets get their radar too, for when control goes back to the AI.
        ActivateRadar(turretCore.GetTurretRange(0), turretTargetDetectionType, turretCore.radarConfiguration);

        // Player-controlled turrets keep their firing and recoil state.
        if (IsPlayerControlled)
        {
            return;
        }
        isFiring = false;
        isTurretActive = true;

        isRecoiling = false;
    }

    public override void SetIsPlayerControlled(bool IsPlayerControlled = true)
    {
        base.SetIsPlayerControlled(IsPlayerControlled);
        // Asks the radar for a target right away, and the current target is kept if none comes
        // back.
        RefreshTarget();
    }

    public override void PreviewTurret(Core core, bool showPreview = false)
    {
        base.PreviewTurret(core, showPreview);
        if (turretRangeObject == null)
        {
            turretRangeObject = MasterPool.CreateNew(PrefabTypes.Range_Turret, transform);
            turretRangeObject.SetActive(false);
        }

        var rangePercent = GetRangePercent(core);
        var turretRange = ((ProjectileCore)core).GetTurretRange(rangePercent);

        if (showPreview)
        {
            // Returning when the ring is already shown keeps the grow tween from restarting on
            // repeated calls.
            if (turretRangeObject.activeSelf) return;

            turretRangeObject.SetActive(true);
            TweenController.Scale(turretRangeObject.transform, 0, turretRange, TweenDuration.Very_Short);
            return;
        }

        if (!turretRangeObject.activeSelf) return;

        // Hiding shrinks the ring to zero first and deactivates it in the tween's completion
        // callback.
        TweenController.Scale(turretRangeObject.transform, turretRange, 0, TweenDuration.Super_Short, true, () =>
        {
            turretRangeObject.SetActive(false);
        });
    }

    public override void BuildTurret(CoreController coreController, Core core)
    {
        // Get the specific turret data from the applied turret core and create that turret prefab

        ProjectileTurret projectileTurret = (ProjectileTurret)((TurretCore)core).coreTurret;

        turretTransform = transform;

        fireAudioClipType = projectileTurret.fireAudioClipType;

        if (projectileTurret.turretsBarrels != null)
        {
            GameObject barrels = Instantiate(projectileTurret.turretsBarrels, turretTransform);
            turretBarrelsController = barrels.GetComponent<TurretBarrelsController>();
        }

        base.BuildTurret(coreController, core);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();

        if (turretChipsContainer != null)
        {
            // The HQControl chip puts this turret in the player turret manager. Without the chip
            // the turret is taken out, so a refresh after the chip is removed drops it.
            if (turretChipsContainer.IsChipActivated(ChipTypes.HQControl))
            {
                SceneSingleton<PlayerTurretManager>.Instance.AddTurret(this);
            }
            else
            {
                SceneSingleton<PlayerTurretManager>.Instance.RemoveTurret(this);
            }
        }

        TurretLevelUpReward levelUpReward = (TurretLevelUpReward)Singleton<PlayerDataStore>.Instance.GetLevelUpReward(turretCore);
        if (levelUpReward != null)
        {
            float LevelUpRewardsCount = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(turretCore);
            // Each stat percent is the global cores percent plus the reward percent times the
            // rewards earned, so 10 plus 5 times 2 gives 20.
            UpdateDamageModifer(Singleton<PlayerDataStore>.Instance.GetCoresDamagePercent() + levelUpReward.DamagePercent * LevelUpRewardsCount);
            UpdateRateOfFire(Singleton<PlayerDataStore>.Instance.GetCoresRateOfFirePercent() + levelUpReward.RateOfFirePercent * LevelUpRewardsCount);
            UpdateRange(Singleton<PlayerDataStore>.Instance.GetCoresRangePercent() + levelUpReward.RangePercent * LevelUpRewardsCount);
        }
        else
        {
            UpdateDamageModifer(Singleton<PlayerDataStore>.Instance.GetCoresDamagePercent());
            UpdateRateOfFire(Singleton<PlayerDataStore>.Instance.GetCoresRateOfFirePercent());
            UpdateRange(Singleton<PlayerDataStore>.Instance.GetCoresRangePercent());
        }
    }

    public void UpdateRateOfFire(float percent)
    {
        turretRateOfFire = turretCore.GetTurretRateOfFire(percent);
    }   

    public void OverrideDamageModifer(float percent)
    {
        // Sets the modifier to the given value directly, skipping the CalcPercent step that
        // UpdateDamageModifer uses.
        damageModifier = percent;
    }

    public void UpdateDamageModifer(float percent)
    {
        damageModifier = UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), percent);
    }

    public virtual void UpdateRange(float percent)
    {
        // The size of a shared radar is left to its owner, and turretRange keeps its old value
        // too.
        if (IsRadarOverriden) return;

        float tempRange = turretCore.GetTurretRange(percent);
        radarSystem.RescaleRadar(tempRange);
        turretRange = tempRange;
    }

    /// <summary>
    /// Works out the same range percent as RefreshTurret for any core, so the preview ring can be
    /// sized before that core is applied.
    /// </summary>
    private float GetRangePercent(Core core)
    {
        float rangePercent = Singleton<PlayerDataStore>.Instance.GetCoresRangePercent();

        TurretLevelUpReward levelUpReward = (TurretLevelUpReward)Singleton<PlayerDataStore>.Instance.GetLevelUpReward(core);
        if (levelUpReward != null)
        {
            float LevelUpRewardsCount = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(core);
            rangePercent += levelUpReward.RangePercent * LevelUpRewardsCount;
        }
        return rangePercent;
    }

    public virtual void FixedUpdate()
    {
        if (!isTurretActive) return;

        if (IsPlayerControlled) return;

        // While recoiling the turret does not aim and isFiring is forced false, so ShootTurret
        // gets false until EndRecoil runs.
        if (targetTransform != null && !isRecoiling)
        {
            RotateToTarget((Vector2)targetTransform.position);
        }
        else
        {
            isFiring = false;
        }

        ShootTurret(isFiring);
    }

    public void SetTurretTarget(Transform targetTransform)
    {
        if (this.targetTransform != targetTransform)
        {
            this.targetTransform = targetTransform;
        }
    }

    public virtual void StopTurret()
    {
        targetTransform = null;
    }

    public Vector2 GetTurretPosition()
    {
        return (Vector2)turretTransform.position;
    }

    public virtual void RotateToTarget(Vector2 targetPosition)
    {
        // Update rotation
        this.targetPosition = targetPosition;

        // Vector to target
        float neededAngle = Mathf.Atan2(targetPosition.y - turretTransform.position.y, targetPosition.x - turretTransform.position.x) * Mathf.Rad2Deg;
        // Rotate away from target so bullet will fire straight
        neededAngle -= 90;

        // For example, a target straight above the turret gives an Atan2 angle of 90, so the
        // needed z rotation is 0 and the turret's local up axis points at it.
        Quaternion neededRotation = Quaternion.Euler(new Vector3(0, 0, neededAngle));
        // Turns at most turretRotateSpeed degrees per second, scaled by the step time.
        turretTransform.rotation = Quaternion.RotateTowards(turretTransform.rotation, neededRotation, turretRotateSpeed * Time.deltaTime);

        // Fire if looking at target
        float angle = Quaternion.Angle(turretTransform.rotation, neededRotation);
        // With the default error angle of 2, a remaining turn of 1.5 degrees allows firing.
        isFiring = angle < turretErrorAngle;
    }

    public bool IsFiring()
    {
        return isFiring;
    }

    public virtual GameObject FireProjectile()
    {
        // Subclasses can clear isPlayProjectileSound to fire without the sound.
        if (isPlayProjectileSound)
        {
            audioManager.PlaySFX(fireAudioClipType, turretTransform.position);
        }

        StartRecoil();
        Transform barrelTransform = GetBarrelTransform();
        // The projectile takes the position and rotation of the barrel GetBarrelTransform returns.
        // It is then given the current target, chips and damage modifier.
        GameObject currentProjectile = MasterPool.GetPos(turretProjectile.projectilePrefab, barrelTransform.position, barrelTransform.rotation);
        ProjectileController projectile_controller = currentProjectile.GetComponent<ProjectileController>();
        projectile_controller.SetProjectile(turretProjectile, turretTargetDetectionType, turretChipsContainer, targetTransform);
        projectile_controller.SetDamageModifier(damageModifier);

        return currentProjectile;
    }

    protected bool TimeToShoot()
    {
        // Returns true at most once per turretRateOfFire seconds and sets the next allowed time
        // from now.
        if (timer < Time.time)
        {
            timer = Time.time + turretRateOfFire;
            return true;
        }

        return false;
    }

    #region Radar Stuff
    public void ActivateRadar(float turretRange, DetectionType radarDetectionType, RadarConfiguration rct)
    {
        // A radar that is already held is kept as it is, so a turret that is set again keeps its
        // existing radar and range here.
        if (radarSystem != null) return;

        var radar = MasterPool.Get(PrefabTypes.ShipSystem_Radar, turretTransform);
        radarSystem = radar.GetComponent<RadarSystem>();
        // SetTarget is registered as the radar's callback, so target changes arrive through it.
        radarSystem.SetRadarSystem(turretRange, radarDetectionType, SetTarget, rct);
        IsRadarOverriden = false;
    }

    /// <summary>
    /// A null target from the radar clears the current one through StopTurret, and the next
    /// FixedUpdate stops firing.
    /// </summary>
    public void SetTarget(Transform target)
    {
        if (target != null)
        {
            SetTurretTarget(target);
            return;
        }

        StopTurret();
    }

    public void RefreshTarget()
    {
        Transform target = radarSystem.GetTarget(turretTransform.position, turretCore.radarConfiguration, targetTransform);
        if (target != null) SetTurretTarget(target);
    }

    public void OverrideTurretRadar(RadarSystem overrideRadarSystem)
    {
        // Takes this turret's callback off the radar it held, and returns its own radar to the
        // pool, before adopting the shared one.
        if (radarSystem != null)
        {
            radarSystem.RemoveTurretActions(SetTarget);
        }
        if (!IsRadarOverriden && radarSystem != null)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar, false);
            radarSystem = null;
        }

        radarSystem = overrideRadarSystem;
        radarSystem.AddTurretActions(SetTarget);
        IsRadarOverriden = true;
    }
    #endregion

    protected void StartRecoil()
    {
        // Ignored while a recoil is running, so startPos is never taken from a position already
        // pushed back.
        if (isRecoiling) return;

        startPos = turretTransform.localPosition;
        // Vector3.down rotated by the local rotation points away from the firing direction and has
        // length one, so the clamp only shortens it when RecoilMaxDistance is below one.
        Vector3 recoilPos = turretTransform.localRotation * Vector3.down;
        recoilPos = Vector3.ClampMagnitude(recoilPos, RecoilMaxDistance);
        recoilPos += startPos;

        TweenController.LocalMove(turretTransform, recoilPos, recoilDuration, RecallTurret);
        isRecoiling = true;
    }

    private void RecallTurret()
    {
        // Moves back to startPos, and EndRecoil then lets FixedUpdate aim again.
        TweenController.LocalMove(turretTransform, startPos, recallDuration, EndRecoil);
    }

    private void EndRecoil()
    {
        isRecoiling = false;
    }
}
