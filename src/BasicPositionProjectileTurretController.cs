/*
 * Fires a basic projectile and points it at a position: the aimed targetPosition when
 * player-controlled, otherwise the target transform. The projectile object is not passed back, and
 * callers get null.
 */
using UnityEngine;

public class BasicPositionProjectileTurretController : BasicProjectileTurretController
{
    public override GameObject FireProjectile()
    {
        GameObject projectileObj = base.FireProjectile();

        if (IsPlayerControlled)
            projectileObj.GetComponent<BasicPositionProjectileController>().SetTargetPosition(targetPosition);
        else
            projectileObj.GetComponent<BasicPositionProjectileController>().SetTargetPosition(targetTransform);

        return null;
    }
}
