/*
 * Base for pooled projectiles. SetProjectile must run on every reuse: it copies the asset, target,
 * detection type and chips, resets the lifetime, damage overrides and ignored target, and applies
 * chip effects through CheckChips. FixedUpdate returns the object to the pool when its lifetime
 * ends. A matching trigger hit calls TriggerProjectile to deal damage and then DestroyProjectile,
 * which counts down targetsCount. When the count runs out, it fires the chain, shrapnel and
 * explosion chips and returns the object to the pool. A chip counts only when both the turret's
 * container and the asset's own container activate it.
 */
using UnityEngine;

public abstract class ProjectileController : MonoBehaviour
{
    protected DetectionType projectileTargetDetectionType;
    protected Projectile projectile;
    /// <summary>
    /// The turret's chips; projectileChipsContainer below holds the chips the asset allows, and
    /// both are checked in IsChipActive.
    /// </summary>
    protected ChipsContainer chipsContainer;
    protected ChipsContainer projectileChipsContainer;
    /// <summary>
    /// Hits left before the projectile is spent; starts at the asset's piercing count.
    /// </summary>
    protected int targetsCount = 1;

    /// <summary>
    /// Absolute Time.time at which the projectile expires.
    /// </summary>
    protected float timer;
    protected Transform projectileTarget, projectileTransform;
    /// <summary>
    /// An object the projectile passes through without reacting; cleared on each SetProjectile.
    /// </summary>
    private GameObject ignoredTarget;
    protected int chainTargetJumpCount;
    private Damage overrideDamage;
    /// <summary>
    /// Multiplier on the asset's damage; Mammoth scales it further in GetDamageModifier.
    /// </summary>
    private float damageModifier = 1F;
    protected bool isChipsActivated = true;

    public virtual void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        this.projectile = projectile;
        this.projectileTargetDetectionType = turretTargetDetectionType;
        this.projectileTarget = projectileTarget;

        this.chipsContainer = chipsContainer;
        projectileChipsContainer = projectile.activatableChips;

        targetsCount = projectile.targetPiercingCount;

        if (GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().sprite = projectile.projectileSprite;
        }

        // E.g. a lifetime of 3 set at Time.time 10 expires at 13.
        timer = Time.time + projectile.projectileLifeTime;
        ignoredTarget = null;
        projectileTransform = transform;

        // The damage reset comes before CheckChips; any override must be applied after
        // SetProjectile, or this reset discards it.
        ResetProjectileDamage();
        CheckChips();

        // Only shots aimed at enemy layers count toward the fired-bullets achievement.
        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(projectileTargetDetectionType))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_BulletsFired(1);
        }
    }

    public virtual void FixedUpdate()
    {
        if (timer < Time.time)
        {
            DisableProjectile();
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == ignoredTarget)
        {
            return;
        }

        IDetectable detectable = other.GetComponent<IDetectable>();
        if (detectable == null)
        {
            return;
        }

        // Every matching hit both deals damage and spends one target count, even when the target
        // has no IDamageable.
        if (detectable.IsDetectionType(projectileTargetDetectionType))
        {
            TriggerProjectile(other.gameObject);

            DestroyProjectile(other.gameObject);
        }
    }

    public virtual void TriggerProjectile(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        IDamageable damagable = target.GetComponent<IDamageable>();
        if (damagable == null)
        {
            return;
        }

        damagable.TakeDamage(GetProjectileDamage(target));
    }

    public void DestroyProjectile(GameObject target)
    {
        // A shield hit zeroes both counts, so the decrement below always ends the projectile.
        if (Singleton<DetectionDataStore>.Instance.IsShieldLayer(target))
        {
            ParticlesSystem.PlayProjectieShieldImpactParticle(projectileTransform.position);

            chainTargetJumpCount = 0;
            targetsCount = 0;
        }
        else
        {
            ParticlesSystem.PlayProjectileImpactParticle(projectileTransform.position);
        }

        // E.g. targetsCount 3 (one base hit plus a Piercing bonus of 2): the first two hits return
        // early, and the third fires the chips and disables the projectile.
        targetsCount--;

        if (targetsCount > 0)
        {
            return;
        }

        ActivateChips(target);

        DisableProjectile();
    }

    public void DisableProjectile()
    {
        // The object is returned under the asset's prefab type, so the asset must match the prefab
        // this object came from.
        MasterPool.ReturnToPoolTransform(gameObject, projectile.projectilePrefab);
    }

    /// <summary>
    /// Points local up at the target: adding 90 degrees to the angle of the target-to-self
    /// direction turns up toward the target.
    /// </summary>
    public void RotateToTarget(Vector3 target)
    {
        Vector3 dir = transform.position - target;
        Quaternion rot = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90, Vector3.forward);
        transform.rotation = rot;
    }

    /// <summary>
    /// Sets an absolute z angle and discards any x and y rotation.
    /// </summary>
    public void RotateAngle(float angle)
    {
        Vector3 rotation = Vector3.zero;
        rotation.z = angle;
        transform.eulerAngles = rotation;
    }

    /// <summary>
    /// isChipsActivated is set back to true first, undoing a deactivateProjectilesChips call from a
    /// previous use.
    /// </summary>
    public virtual void CheckChips()
    {
        isChipsActivated = true;

        if (IsChipActive(ChipTypes.Piercing))
        {
            // Adds to the piercing count set in SetProjectile, so CheckChips must follow that
            // assignment.
            targetsCount += Singleton<ChipsDataStore>.Instance.GetPiercingTargetCount(chipsContainer.GetChipLevel(ChipTypes.Piercing));
        }

        if (IsChipActive(ChipTypes.Chain))
        {
            chainTargetJumpCount = Singleton<ChipsDataStore>.Instance.GetChainTargetJumpCount(chipsContainer.GetChipLevel(ChipTypes.Chain));
        }
        else
        {
            // Without Chain the count goes to 0, dropping any count a previous use or
            // SetChainTargetJumpCount left.
            chainTargetJumpCount = 0;
        }

        if (IsChipActive(ChipTypes.Mammoth))
        {
            float scale = Singleton<ChipsDataStore>.Instance.GetMammothProjectileSize(1, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
            ObjectSystem.ReScale(gameObject, scale);
        }
        else
        {
            // Scale 1 undoes Mammoth growth from a previous use.
            ObjectSystem.ReScale(gameObject, 1);
        }
    }

    public virtual void ActivateChips(GameObject target)
    {
        // A count set through SetChainTargetJumpCount also starts a chain when the Chain chip is
        // not active here.
        if (IsChipActive(ChipTypes.Chain) || chainTargetJumpCount > 0)
        {
            if (target != null)
            {
                Singleton<ChipsDataStore>.Instance.ActivateChain(target, projectileTargetDetectionType, projectile, chainTargetJumpCount, chipsContainer);
            }
        }

        if (IsChipActive(ChipTypes.Shrapnel) && target != null)
        {
            // Shrapnel and the explosion use the asset's base damage, not overrides or modifiers.
            Singleton<ChipsDataStore>.Instance.ActivateShrapnel(target, projectile.projectileDamage, projectileTargetDetectionType, chipsContainer.GetChipLevel(ChipTypes.Shrapnel));
        }

        if (IsChipActive(ChipTypes.Exploding) && target != null)
        {
            // The explosion is centered on the projectile's position, not on the target's.
            Singleton<ChipsDataStore>.Instance.ActivateExplosion(projectileTransform.position, projectile.projectileDamage, projectileTargetDetectionType, chipsContainer.GetChipLevel(ChipTypes.Exploding));
        }
    }

    public void SetIgnoreTarget(GameObject target)
    {
        ignoredTarget = target;
    }

    public void SetChainTargetJumpCount(int chainTargetJumpCount)
    {
        this.chainTargetJumpCount = chainTargetJumpCount;
    }

    public void UpdateProjectileChipsContainer(ChipsContainer chipsContainer)
    {
        this.chipsContainer = chipsContainer;
    }

    /// <summary>
    /// False when chips were deactivated or no turret container was given; otherwise both
    /// containers must activate the chip.
    /// </summary>
    public bool IsChipActive(ChipTypes chipType)
    {
        if (!isChipsActivated)
        {
            return false;
        }

        if (chipsContainer == null)
        {
            return false;
        }

        return chipsContainer.IsChipActivated(chipType) && projectileChipsContainer.IsChipActivated(chipType);
    }

    public void deactivateProjectilesChips()
    {
        // Lasts until the next CheckChips, which SetProjectile runs.
        isChipsActivated = false;
    }

    public void ResetProjectileDamage()
    {
        damageModifier = 1F;
        overrideDamage = null;
    }

    public float GetProjectileDamage(GameObject target)
    {
        // The override, which is null unless OverrideProjectileDamage was called, is passed to the
        // asset's GetProjectileDamage.
        float damage = projectile.GetProjectileDamage(target.gameObject, overrideDamage);
        // E.g. 20 base damage with a modifier of 1.5 returns 30.
        return damage * GetDamageModifier();
    }

    public void SetDamageModifier(float damageModifier)
    {
        this.damageModifier = damageModifier;
    }

    public float GetDamageModifier()
    {
        if (IsChipActive(ChipTypes.Mammoth))
        {
            return Singleton<ChipsDataStore>.Instance.GetMammothDamage(damageModifier, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }

        return damageModifier;
    }

    /// <summary>
    /// Replaces any modifier set earlier by SetDamageModifier; the default of 1 means no scaling.
    /// </summary>
    public void OverrideProjectileDamage(Damage overrideDamage, float damageModifier = 1F)
    {
        this.overrideDamage = overrideDamage;
        this.damageModifier = damageModifier;
    }
}
