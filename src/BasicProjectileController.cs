/*
 * Moves a projectile straight along its local up axis at the asset's fixed speed each physics
 * step, after the base lifetime check.
 */
using DG.Tweening;
using UnityEngine;

public class BasicProjectileController : ProjectileController
{
    private float projectileSpeed;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        // This explicit cast throws if the asset is not a BasicProjectile or a subclass of it.
        BasicProjectile basicProjectile = (BasicProjectile)projectile;
        projectileSpeed = basicProjectile.projectileSpeed;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        MoveProjectile();
    }

    /// <summary>
    /// Virtual so subclasses can replace the motion; distance per step is speed times
    /// fixedDeltaTime, e.g. 10 × 0.02 = 0.2 units.
    /// </summary>
    public virtual void MoveProjectile()
    {
        // Move projectile
        transform.Translate(Vector3.up * projectileSpeed * Time.fixedDeltaTime);
    }
}
