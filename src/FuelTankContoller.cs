/*
 * Turret controller for a fuel tank. It registers itself with the scene's
 * PlayerEngineBoostController while working, and unregisters, passing its capacity, when stunned,
 * disabled or destroyed. SetTurret must run before the other methods, because it stores the
 * FuelCore that refreshes read. Refreshing recomputes capacity from level-up rewards and tells the
 * boost controller to update, and SetFuelPercent scales the gauge object.
 */
using UnityEngine;

public class FuelTankContoller : TurretController
{
    [SerializeField]
    private Transform fuelObject                        = null;

    /// <summary>
    /// Current capacity. It starts as the core's base and is replaced, not accumulated, on each
    /// refresh.
    /// </summary>
    private float fuelCapacity                          = 0;

    private FuelCore fuelCore                           = null;

    #region Getters
    public float GetFuelCapacity() { return fuelCapacity; }
    #endregion

    #region Turret Functions
    public override void StunTurret(bool isStunned)
    {
        if(isStunned)
        {
            // Capacity is handed over so the boost controller can subtract exactly what this tank
            // added.
            SceneSingleton<PlayerEngineBoostController>.Instance.RemoveFuelTankContoller(this, fuelCapacity);
        }

        else
        {
            SceneSingleton<PlayerEngineBoostController>.Instance.AddFuelTankContoller(this);
        }
    }

    public override void DisableTurret()
    {
        SceneSingleton<PlayerEngineBoostController>.Instance.RemoveFuelTankContoller(this, fuelCapacity);
    }

    public override void ActivateTurret()
    {
        SceneSingleton<PlayerEngineBoostController>.Instance.AddFuelTankContoller(this);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();

        if (Singleton<PlayerDataStore>.Instance.CanLevelUp(fuelCore))
        {
            FuelTankLevelUpReward fuelTankLevelUpReward = (FuelTankLevelUpReward)Singleton<PlayerDataStore>.Instance.GetLevelUpReward(fuelCore);

            // Recomputed from the core's base each time, so repeated refreshes never compound: 3
            // rewards at a TankCapacityPercent of 10 give a rewardPercent of 30, applied to
            // fuelCore.fuelCapacity.
            float rewardPercent = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(fuelCore) * fuelTankLevelUpReward.TankCapacityPercent;
            fuelCapacity = UnityEngineSystem.CalcPercent(fuelCore.fuelCapacity, rewardPercent);

            SceneSingleton<PlayerEngineBoostController>.Instance.UpdateFuelTankCapacity();
        }

    }
    #endregion

    #region Core Functions
    public override void SetTurret(Core core)
    {
        // Throws if the core is not a FuelCore.
        fuelCore = (FuelCore)core;
        fuelCapacity = fuelCore.fuelCapacity;

        SceneSingleton<PlayerEngineBoostController>.Instance.AddFuelTankContoller(this);

        // Counted for every tank, with no enemy-layer check, unlike the wall, chip and drone
        // tallies.
        Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.fuelCount, 1);
    }

    public override void DestroyTurret()
    {
        SceneSingleton<PlayerEngineBoostController>.Instance.RemoveFuelTankContoller(this, fuelCapacity);

        Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.fuelCount, -1);
    }
    #endregion

    #region FuelTank Functions
    public void SetFuelPercent(float percent)
    {
        // Starts from a unit scale, so x is always 1 and y equals percent: 0.25 gives (1, 0.25).
        Vector2 fuelObject_Scale = Vector2.one;
        fuelObject_Scale.y *= percent;
        fuelObject.localScale = fuelObject_Scale;
    }
    #endregion
}
