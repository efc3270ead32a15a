/*
 * Basic projectile asset that adds the push force and wave length read by the sonic wave
 * controller.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New SonicWave Projectile",
 menuName = "ScriptableObjects/Projectiles/New SonicWave Projectile")]
public class SonicBasicProjectile : BasicProjectile
{
    public float pushBackForce;
    public float sonicWaveLength = 4f;
}
