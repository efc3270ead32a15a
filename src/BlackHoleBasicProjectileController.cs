/*
 * On hit, spawns a pooled black hole at the projectile's position and hands it the black-hole
 * asset, the target detection type and the chips, instead of damaging the struck object.
 */
using UnityEngine;

public class BlackHoleBasicProjectileController : BasicPositionProjectileController
{
    private BlackHoleProjectile blackHoleProjectile;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        blackHoleProjectile = (BlackHoleProjectile)projectile;
    }

    /// <summary>
    /// The struck object is not damaged here; damage comes from the black hole's own ticks.
    /// </summary>
    public override void TriggerProjectile(GameObject target)
    {
        SpawnBlackHole(transform.position);
    }

    private void SpawnBlackHole(Vector2 position)
    {
        GameObject blackHole = MasterPool.GetPos(PrefabTypes.Object_BlackHole, position, new Quaternion());
        // ActivateBlackHole must run right after the black hole is taken from the pool, because it
        // rebuilds the target list and schedules the black hole's end.
        blackHole.GetComponent<BlackHoleController>().ActivateBlackHole(blackHoleProjectile, projectileTargetDetectionType, chipsContainer);
    }
}
