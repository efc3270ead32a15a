/*
 * Fires line projectiles. When player-controlled, it fires only if a circle cast toward the aimed
 * point hits a collider of the turret's detection type, and that collider becomes the target.
 * Otherwise it fires and holds its rotation for the projectile's lifetime, so the line stays where
 * it was fired.
 */
using UnityEngine;

public class LineProjectileTurretController : BasicProjectileTurretController
{
    [SerializeField]
    private LayerMask enemyLayerMask;
   
    private bool isLineOn = false;


    public override GameObject FireProjectile()
    {
        if (IsPlayerControlled)
        {
            targetTransform = RaycastTarget();

            if (targetTransform == null)
                return null;

            return base.FireProjectile();
        }
        else
        {
            isLineOn = true;
            // Invoked by name, so renaming disableProjectile breaks the unlock.
            Invoke("disableProjectile", turretProjectile.projectileLifeTime);
            return base.FireProjectile();
        }
    }

    private void disableProjectile()
    {
        isLineOn = false;
    }

    public override void RotateToTarget(Vector2 targetPosition)
    {
        if (isLineOn)
            return;

        base.RotateToTarget(targetPosition);
    }

    private Transform RaycastTarget()
    {
        Vector3 startPos = turretTransform.position;
        Vector3 direction = ((Vector3)targetPosition - startPos).normalized;
        // Casts a circle of radius 1 over twice the turret range; only the first collider hit on
        // the enemy mask counts.
        RaycastHit2D raycast = Physics2D.CircleCast(startPos, 1, direction, turretRange * 2, enemyLayerMask);
        if (raycast.collider != null)
        {
            IDetectable detectable = raycast.collider.GetComponent<IDetectable>();
            if (detectable == null)
                return null;

            if (detectable.IsDetectionType(turretTargetDetectionType))
                return raycast.collider.transform;
        }

        return null;
    }
}
