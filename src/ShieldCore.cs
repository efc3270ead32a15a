/*
 * Turret core holding shield range, health, recharge rate and delay settings plus its own chip
 * container. Range and delay go through CalcPercent and recharge rate through GetTickAmount, each
 * with an optional percent modifier.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Shield Core", menuName = "ScriptableObjects/New Core/Support Cores/Shield Core")]
public class ShieldCore : TurretCore
{
    public float ShieldRange                        = 0f;
    public float maxShieldHealth                    = 0f;
    public float shieldRechargeRate                 = 0f;
    public float shieldRechargeDelay                = 0f;

    public ChipsContainer activatableChips          = null;

    #region Getters
    public float GetShieldRange(float percent = 0f)
    {
        return UnityEngineSystem.CalcPercent(ShieldRange, percent);
    }

    public float GetShieldRechargeRate(float percent = 0f)
    {
        return UnityEngineSystem.GetTickAmount(shieldRechargeRate, percent);
    }

    public float GetShieldRechargeDelay(float percent = 0f)
    {
        return UnityEngineSystem.CalcPercent(shieldRechargeDelay, percent);
    }
    #endregion

    public override bool CanBeHighlighted(ChipTypes ChipType)
    {
        if (!isChipable)
        {
            return false;
        }

        // Unlike the projectile, mine and drone cores, this reads the activated chips from this
        // asset's own container.
        if (activatableChips.IsChipActivated(ChipType))
        {
            return true;
        }

        return false;
    }
}
