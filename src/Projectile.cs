/*
 * Base projectile asset with look, prefab, chip, damage and lifetime settings. GetProjectileDamage
 * asks a Damage object for the damage dealt to a target. A Damage passed in overrides the asset's
 * own projectileDamage. Subclasses can change which Damage method is called.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Projectile", menuName = "ScriptableObjects/Projectiles/New Projectile")]
public class Projectile : ScriptableObject
{
    [Header("Projectile Look")]
    public Sprite projectileSprite;

    public PrefabTypes projectilePrefab;

    public ChipsContainer activatableChips;

    [Space]
    [Header("Projectile Damage")]
    public Damage projectileDamage;

    public virtual float GetProjectileDamage(GameObject target, Damage overrideDamage = null)
    {
        if (overrideDamage != null)
        {
            return overrideDamage.GetDamage(target);
        }

        return projectileDamage.GetDamage(target);
    }

    [Space]
    [Header("Projectile General Variables")]
    public int targetPiercingCount = 1;
    public float projectileLifeTime = 1f;
}
