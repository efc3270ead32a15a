/*
 * Per-level percentages for shield upgrades, multiplied by the reward level in
 * ShieldController.RefreshShield; only the recharge delay percent is kept between -1 and 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Shield Level Up Reward", menuName = "ScriptableObjects/Rewards/Level Up Rewards/New Shield Level Up Reward")]
public class ShieldLevelUpReward : LevelUpReward
{
    [Range(0.000f, 1.000f)]
    public float ShieldHealthPercent;
    [Range(0.000f, 1.000f)]
    public float ShieldRechargeRatePercent;
    [Range(-1.000f, .000f)]
    public float ShieldRechargeDelayPercent;
    [Range(0.000f, 1.000f)]
    public float ShieldRangePercent;
}
