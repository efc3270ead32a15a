/*
 * Fires a basic projectile aimed at the aimed position or the target transform, shifted by a
 * random offset within a unit circle. projectileSensitivity is passed along to the projectile
 * controller. The projectile object is not passed back.
 */
using UnityEngine;

public class FlakProjectileTurretController : BasicProjectileTurretController
{
    [SerializeField]
    private float projectileSensitivity = 1.75f;

    public override GameObject FireProjectile()
    {
        GameObject projectileObj = base.FireProjectile();

        Vector2 offset = ObjectSystem.GetRandomPosInCircle(Vector2.zero, 1);

        if (IsPlayerControlled)
            projectileObj.GetComponent<BasicPositionProjectileController>().SetTargetPosition(targetPosition, offset, projectileSensitivity);
        else
            projectileObj.GetComponent<BasicPositionProjectileController>().SetTargetPosition(targetTransform, offset, projectileSensitivity);

        return null;
    }
}
