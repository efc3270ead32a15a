/*
 * Straight-flying projectile that, on hit, damages the target and then stuns it for the asset's
 * stun duration if the target has IStunnable.
 */
using DG.Tweening;
using UnityEngine;

public class EMPBasicProjectileController : BasicProjectileController
{
    private float projectileStunDuration;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        EMPBasicProjectile empProjectile = (EMPBasicProjectile)projectile;
        projectileStunDuration = empProjectile.stunDuration;
    }

    /// <summary>
    /// A target without IDamageable returns early, so it is not stunned either.
    /// </summary>
    public override void TriggerProjectile(GameObject target)
    {
        IDamageable damagable = target.GetComponent<IDamageable>();
        if (damagable == null)
        {
            return;
        }

        damagable.TakeDamage(GetProjectileDamage(target));

        // The stun comes after the damage, so it is applied after TakeDamage has run.
        StunTarget(target);
    }

    /// <summary>
    /// Does nothing for targets that lack IStunnable.
    /// </summary>
    private void StunTarget(GameObject target)
    {
        IStunnable stunnable = target.GetComponent<IStunnable>();
        if (stunnable != null)
        {
            stunnable.Stun(projectileStunDuration);
        }
    }
}
