/*
 * Numbers reward effects explicitly and out of declaration order: TurretsDamagePercent is 15 yet
 * listed before DronesLevelUp at 4.
 */
using UnityEngine;

public enum RewardTypes
{
    /// <summary>
    /// None is 1, so default(RewardTypes) is an unnamed 0.
    /// </summary>
    None = 1, 
    TurretsRateOfFirePercent = 2, 
    TurretsRangePercent = 3, 
    TurretsDamagePercent = 15, 
    DronesLevelUp = 4, 
    ShieldLevelUp = 5, 
    WallLevelUp = 6, 
    FuelTankLevelUp = 7, 
    SwitchCoresCount = 8, 
    DuplicateCoresCount = 9, 
    HQHealthPercent = 10, 
    ShipSpeedUpPercent = 11, 
    EngineBoostPercent = 12, 
    HQGunRateOfFirePercent = 13, 
    HQGunDamagePercent = 14,
    HQGunRangePercent = 17, 
    PartsHealthPercent = 16, 
    MoveCoresCount = 20, 
    WallCoresCount = 21, 
}
