/*
 * Builds an area projectile that flies straight ahead. SetProjectile stores a blast radius taken
 * from the projectile data, or a Mammoth-scaled one when that chip is active. TriggerProjectile
 * later uses this radius for an explosion at the projectile's current position. ActivateChips then
 * runs once for every object the explosion returns.
 */
using UnityEngine;

/// <summary>
/// Area damage shooting straight forward
/// Triggered by distance
/// </summary>
public class AreaBasicProjectileController : BasicProjectileController {
    private float projectileEffectArea;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null) {

        // IsChipActive is checked only after the base setup. The cast throws if the projectile is
        // not an AreaBasicProjectile.
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);
        AreaBasicProjectile areaBasicProjectile = (AreaBasicProjectile)projectile;
        if (IsChipActive(ChipTypes.Mammoth)) {
            // chipsContainer must be non-null here, because its Mammoth level feeds
            // GetMammothArea.
            this.projectileEffectArea = Singleton<ChipsDataStore>.Instance.GetMammothArea(areaBasicProjectile.projectileEffectArea, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }
        else {
            this.projectileEffectArea = areaBasicProjectile.projectileEffectArea;
        }
    }

    public override void TriggerProjectile(GameObject target) {
        bool targetInShield = Singleton<DetectionDataStore>.Instance.IsShieldLayer(target);
        // Each affected object gets its own ActivateChips call. The target only decides whether
        // the explosion is treated as hitting a shield.
        foreach (GameObject affectedTarget in 
                ExplosionSystem.TriggerExplosion(projectileEffectArea, transform.position, 
                    projectileTargetDetectionType, projectile.projectileDamage, targetInShield)) {
            ActivateChips(affectedTarget);
        }
    }
}
