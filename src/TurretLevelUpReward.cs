/*
 * Per-level percentages that a turret level-up reward carries for damage, rate of fire and range,
 * each limited to 0 through 1 in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Turret Level Up Reward", menuName = "ScriptableObjects/Rewards/Level Up Rewards/New Turret Level Up Reward")]
public class TurretLevelUpReward : LevelUpReward
{
    [Range(0.000f, 1.000f)]
    public float DamagePercent;
    [Range(0.000f, 1.000f)]
    public float RateOfFirePercent;
    [Range(0.000f, 1.000f)]
    public float RangePercent;
}
