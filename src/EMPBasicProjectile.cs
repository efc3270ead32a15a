/*
 * Basic projectile asset with an added stun duration setting.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New EMP Projectile", menuName = "ScriptableObjects/Projectiles/New EMP Projectile")]

public class EMPBasicProjectile : BasicProjectile
{
    public float stunDuration;
}
