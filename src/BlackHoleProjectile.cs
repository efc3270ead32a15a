/*
 * Black-hole projectile asset: area and duration settings, plus damage applied as per-tick amounts
 * instead of a single hit.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New BlackHole Projectile", menuName = "ScriptableObjects/Projectiles/New BlackHole Projectile")]

public class BlackHoleProjectile : AreaBasicProjectile
{
    public GameObject blackHoleObject;
    public float projectileEffectAreaDuration;

    /// <summary>
    /// Uses the override Damage when one is given, otherwise the asset's own projectileDamage, and
    /// in both cases takes the GetTickDamage value.
    /// </summary>
    public override float GetProjectileDamage(GameObject target, Damage damage = null)
    {
        if (damage != null)
        {
            return damage.GetTickDamage(target);
        }

        return projectileDamage.GetTickDamage(target);
    }
}
