/*
 * Moves a projectile to a stored world point and triggers it on arrival. SetTargetPosition must
 * run before the first FixedUpdate: it records the point and caches projectileTransform, and
 * without it the projectile disables itself. Arrival counts when the projectile comes within
 * projectileSensitivity of the point. The projectile then triggers and is destroyed, passing the
 * target transform's GameObject when one was given and null otherwise.
 */
using UnityEngine;

/// <summary>
/// Projectile shooting straight to target
/// Triggered by distance
/// </summary>
public class BasicPositionProjectileController : BasicProjectileController {
    private Vector2 targetPos;
    private Transform projectileTargetTransform;
    private float projectileSensitivity = 0.5f;

    /// <summary>
    /// The target's position is sampled once, so later movement of the target does not change where
    /// the projectile lands.
    /// </summary>
    public void SetTargetPosition(Transform target, Vector2 offset = new Vector2(), float projectileSensitivity = 0.5f) {
        SetTargetPosition(target.position, offset, projectileSensitivity);
        // This is assigned after the Vector2 overload, because that overload clears the field.
        projectileTargetTransform = target;
    }

    /// <summary>
    /// A point alone: a target transform from an earlier use of this pooled projectile is dropped.
    /// </summary>
    public void SetTargetPosition(Vector2 targetPos, Vector2 offset = new Vector2(), float projectileSensitivity = 0.5f) {
        projectileTargetTransform = null;
        this.projectileSensitivity = projectileSensitivity;
        if (offset == new Vector2()) {
            offset = Vector2.zero;
        }
        // For example, target (3, 4) with offset (0, 1) aims at (3, 5).
        this.targetPos = targetPos + offset;

        this.projectileTransform = this.transform;
    }

    public override void FixedUpdate() {
        base.FixedUpdate();
        // A projectile whose SetTargetPosition was never called has no cached transform, and it is
        // disabled here rather than moved.
        if (projectileTransform == null) {
            this.DisableProjectile();
            return;
        }

        // With the default 0.5, a projectile 0.4 units from the point triggers. At 0.6 units it
        // keeps flying.
        if (Vector2.Distance(projectileTransform.position, targetPos) < projectileSensitivity) {
            if (projectileTargetTransform != null) {
                TriggerProjectile(projectileTargetTransform.gameObject);
                DestroyProjectile(projectileTargetTransform.gameObject);
            }
            else {
                TriggerProjectile(null);
                DestroyProjectile(null);
            }
        }
    }
}
