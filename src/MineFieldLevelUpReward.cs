/*
 * Level-up reward data for mine fields: the inspector keeps the mines count percent between 0 and
 * 1 and the recharge rate percent between -1 and 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="New Mines Field Level Up Reward", menuName = "ScriptableObjects/Rewards/Level Up Rewards/New Mines Field Level Up Reward")]
public class MineFieldLevelUpReward : LevelUpReward
{
    [Range(0.000f, 1.000f)]
    public float maxMinesCountPercent;
    [Range(-1.000f, .000f)]
    public float minesRechargeRatePercent;
}
