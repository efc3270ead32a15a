/*
 * Fires one projectile per ShootTurret call while firing and the base fire-rate timer allows it.
 */
using UnityEngine;

public class BasicProjectileTurretController : ProjectileTurretController
{
    public override void ShootTurret(bool isFiring)
    {
        if (isFiring && TimeToShoot())
            FireProjectile();
    }
}
