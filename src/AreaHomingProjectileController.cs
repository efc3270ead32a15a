/*
 * Gives a homing projectile area damage. The blast radius is fixed at launch, and the explosion
 * fires when the homing base triggers the projectile. SetProjectile must run before
 * TriggerProjectile, because the explosion reads projectileEffectArea and the detection type
 * stored during setup. Every object caught in the blast then receives the projectile's chip
 * effects.
 */
using UnityEngine;

/// <summary>
/// Area damage shooting straight to chosen target
/// Triggered by distance
/// Chipable "Mammoth"
/// </summary>
public class AreaHomingProjectileController : HomingProjectileController
{
    private float projectileEffectArea;
    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null) {

        // The base call runs first, so the chip state is read afterwards. The cast throws for any
        // projectile that is not an AreaHomingProjectile.
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);
        AreaHomingProjectile areaHomingProjectile = (AreaHomingProjectile)projectile;
        if (IsChipActive(ChipTypes.Mammoth)) {
            // The radius is recomputed from the base area and the Mammoth level, and
            // chipsContainer must be non-null on this branch.
            this.projectileEffectArea = Singleton<ChipsDataStore>.Instance.GetMammothArea(areaHomingProjectile.projectileEffectArea, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }
        else {
            this.projectileEffectArea = areaHomingProjectile.projectileEffectArea;
        }
    }
    public override void TriggerProjectile(GameObject target) {
        bool targetInShield = Singleton<DetectionDataStore>.Instance.IsShieldLayer(target);
        // The explosion is centred on the projectile, not on the target. The target only feeds the
        // shield check.
        foreach (GameObject affectedTarget in 
                ExplosionSystem.TriggerExplosion(projectileEffectArea, transform.position, 
                    projectileTargetDetectionType, projectile.projectileDamage, targetInShield)) {
            ActivateChips(affectedTarget);
        }
    }
}
