/*
 * Homing projectile asset that also carries an area-of-effect size, created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Area Homing Projectile", menuName = "ScriptableObjects/Projectiles/New Area Homing Projectile")]

public class AreaHomingProjectile : HomingProjectile
{
    public float projectileEffectArea;
}
