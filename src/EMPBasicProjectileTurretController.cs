/*
 * Fires a basic projectile, then refreshes the target, returning the projectile object from the
 * base.
 */
using UnityEngine;

public class EMPBasicProjectileTurretController : BasicProjectileTurretController
{
    public override GameObject FireProjectile()
    {
        GameObject projectileObj = base.FireProjectile();

        RefreshTarget();
        
        return projectileObj;
    }
}
