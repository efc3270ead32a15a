/*
 * Projectile asset whose damage comes from Damage.GetTickDamage instead of GetDamage. A Damage
 * passed in replaces the asset's own projectileDamage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Continuous Projectile",
 menuName = "ScriptableObjects/Projectiles/New Continuous Projectile")]
public class ContinuousProjectile : Projectile
{
    public GameObject continuousParticleSystem;

    public override float GetProjectileDamage(GameObject target, Damage damage = null)
    {
        if (damage != null)
        {
            return damage.GetTickDamage(target);
        }

        return projectileDamage.GetTickDamage(target);
    }
}
