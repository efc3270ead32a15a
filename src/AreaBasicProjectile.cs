/*
 * Projectile asset type that adds an effect radius to a basic straight-flying projectile.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Area Projectile", menuName = "ScriptableObjects/Projectiles/New Area Projectile")]

public class AreaBasicProjectile : BasicProjectile
{
    public float projectileEffectArea;
}
