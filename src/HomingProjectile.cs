/*
 * Projectile asset that adds homing settings. It holds a RadarConfiguration for choosing targets,
 * plus limits and accelerations for movement and rotation speed and a target delay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Homing Projectile",
                 menuName = "ScriptableObjects/Projectiles/New Homing Projectile")]
public class HomingProjectile : Projectile
{
    public RadarConfiguration radarConfiguration;

    [Space]
    [Header("Homing Variable")]
    public float maxMovingSpeed;
    public float acceleration;

    [Space]
    public float maxRotSpeed;
    public float rotAcceleration;

    [Space]
    public float projectileTargetDelay = 0f;
}
