/*
 * Serializable pair of hull and shield damage values; it picks one of them by whether the target
 * is on a shield layer.
 */
using System;
using UnityEngine;

[Serializable]
public class Damage
{
    public float hullDamage = 1;
    public float shieldDamage = 1;
    /// <summary>
    /// Multiplier that ExplosionSystem applies to shield-hit explosions; 0.25 keeps a quarter, e.g.
    /// 40 becomes 10.
    /// </summary>
    public float shieldHitDamageReduction = 0.25f;

    public Damage(float hullDamage, float shieldDamage)
    {
        this.hullDamage = hullDamage;
        this.shieldDamage = shieldDamage;
    }

    public float GetDamage(GameObject target)
    {
        bool isShieldTarget = Singleton<DetectionDataStore>.Instance.IsShieldLayer(target);

        return isShieldTarget ? shieldDamage : hullDamage;
    }

    /// <summary>
    /// Makes the same shield-or-hull choice as GetDamage, but passes the chosen value through
    /// UnityEngineSystem.GetTickAmount.
    /// </summary>
    public float GetTickDamage(GameObject target)
    {
        bool isShieldTarget = Singleton<DetectionDataStore>.Instance.IsShieldLayer(target);

        return isShieldTarget ? UnityEngineSystem.GetTickAmount(shieldDamage) : UnityEngineSystem.GetTickAmount(hullDamage);
    }
}
