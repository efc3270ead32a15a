/*
 * Level-up reward asset holding a tank capacity percent kept between 0 and 1.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Fuel Tank Level Up Reward", menuName = "ScriptableObjects/Rewards/Level Up Rewards/New Fuel Tank Level Up Reward")]
public class FuelTankLevelUpReward : LevelUpReward
{
    [Range(0f, 1f)]
    public float TankCapacityPercent;

}
