/*
 * Sets up and detonates an area projectile that flies to a fixed point. SetProjectile sizes the
 * blast once per launch, using the Mammoth chip when it is active. When the inherited distance
 * check reaches the point, TriggerProjectile explodes there and applies chip effects to each
 * target hit.
 */
using UnityEngine;

public class AreaBasicPositionProjectileController : BasicPositionProjectileController {
    private float projectileEffectArea;
    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null) {

        // Base setup runs first, and IsChipActive is consulted only after it. The cast below
        // throws unless the projectile is an AreaBasicProjectile.
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);
        AreaBasicProjectile areaBasicProjectile = (AreaBasicProjectile)projectile;
        if (IsChipActive(ChipTypes.Mammoth)) {
            // With Mammoth active, chipsContainer is dereferenced, so it must be non-null. The
            // radius comes from the projectile's own area and the chip level.
            this.projectileEffectArea = Singleton<ChipsDataStore>.Instance.GetMammothArea(areaBasicProjectile.projectileEffectArea, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }
        else {
            this.projectileEffectArea = areaBasicProjectile.projectileEffectArea;
        }
    }

    public override void TriggerProjectile(GameObject target) {
        bool targetInShield = Singleton<DetectionDataStore>.Instance.IsShieldLayer(target);
        // The blast is centred on this projectile's position. The target is used only for the
        // shield-layer check.
        foreach (GameObject affectedTarget in 
                ExplosionSystem.TriggerExplosion(projectileEffectArea, transform.position, 
                    projectileTargetDetectionType, projectile.projectileDamage, targetInShield)) {
            ActivateChips(affectedTarget);
        }
    }
}
