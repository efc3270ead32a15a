/*
 * Stores the player's tuning values, such as build limits, engine power, fuel rates and drone
 * caps, together with the bonus percentages earned during a run. Each Add method adds to one
 * bonus, clamps it to the range from minStatsPercentage to maxStatsPercentage, and pushes the
 * result to the manager that uses it: the cores manager, the turret manager, player movement or
 * the boost controller. Level-up rewards sit in a list that can hold the same reward several
 * times, and the number of repeats drives both the per-core health bonus and the stacking limit.
 * Fixed values live in static fields, so static getters work without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerDataStore : Singleton<PlayerDataStore>
{
    [Space]
    [Header("Stats Variables")]
    [SerializeField]
    private float maxStatsPercentage = 2f;

    [SerializeField]
    private float minStatsPercentage = -0.99f;

    [SerializeField]
    private int maxHQDronesCount = 30;


    [Space]
    [Header("Player Building")]
    [SerializeField]
    private int maxBuiltCores = 60;
    [Space]
    [SerializeField]
    private int buildingLimitX = 5;
    [SerializeField]
    private int buildingLimitY = 5;


    [SerializeField]
    private List<Sprite> PlayerScrapsSprites;

    /// <summary>
    /// A single reward can stack while its count is below this value, so it can be added at most
    /// three times.
    /// </summary>
    private static int levelUpsAllowed = 3;
    private List<LevelUpReward> levelUpRewardsList = new List<LevelUpReward>();


    private static float damageModifier = 1f;

    public Color playerHitColor;
    public Color playerRepairColor;

    private static float accelrationPower = 0.25f;
    private static float deaccelrationPower = 0.5f;

    [Space]
    [Header("Player Engine Variable")]
    [SerializeField]
    private float minEnginePower = 2f;
    [SerializeField]
    private float enginePower = 3f;
    [SerializeField]
    private float maxEnginePower = 4f;
    private float CoresRangePercent = 0f;
    private float CoresRateOfFirePercent = 0f;
    private float CoresDamagePercent = 0f;
    private float coresHealthPercent = 0f;
    [HideInInspector]
    public float mainCoreHealthPercent = 0f;
    private float mainCoreSpeedPercent = 0f;
    private float mainCoreBoostPercent = 0f;
    private float mainCoreRateOfFireBoostPercent = 0f;
    private float mainCoreDamagBoostPercent = 0f;
    private float mainCoreRangeBoostPercent = 0f;

    [Space]
    [SerializeField]
    private float boostEnginePower = 2f;
    [SerializeField]
    private float maxBoostEnginePower = 4f;

    /// <summary>
    /// The fuel getters do not return these raw values; they pass them through UnityEngineSystem
    /// with an optional percent.
    /// </summary>
    private static float fuelRechargeRate = 25f;
    private static float fuelConsumptionRate = 50f;
    private static float fuelRechargeDelay = 2f;

    [Space(10)]
    [Header("HQ Data")]
    [SerializeField]
    private TurretCore mainTurretCore;

    public Core HQCore;

    [Space]
    [SerializeField]
    private List<Drone> playerDronesList;

    /// <summary>
    /// Both radars in PlayerCenterRadar use this range.
    /// </summary>
    private static int playerDetectionRange = 25;

    private static float startEngineSize = 0.25f;
    private static float boostEngineSize = 0.6f;

    public List<Sprite> GetScrapSpriteList()
    {
        return PlayerScrapsSprites;
    }

    /// <summary>
    /// Check if currentStatsPercent can be added percent
    /// </summary>
    /// <param name="currentPercent"> current Stats percent</param>
    /// <param name="percent">addable percent</param>
    /// <returns></returns>
    public bool CanAddPercent(float currentPercent, float percent)
    {
        // Both bounds are inclusive: 1.8 plus 0.3 gives 2.1, which is above 2 and returns false,
        // while 1.7 plus 0.3 gives exactly 2 and returns true.
        float addedPercent = currentPercent + percent;
        return addedPercent >= minStatsPercentage && addedPercent <= maxStatsPercentage;
    }

    /// <summary>
    /// Clamp stats percent value with max and min Stats percent
    /// </summary>
    /// <param name="percnet"> stats percent</param>
    /// <returns></returns>
    private float clampPercent(float percnet)
    {
        // Every Add method calls this after summing, so an addition past a limit saturates instead
        // of being rejected; CanAddPercent is a separate check callers can run first.
        return Mathf.Clamp(percnet, minStatsPercentage, maxStatsPercentage);
    }


    /// <summary>
    /// Clears every bonus and the reward list.
    /// </summary>
    public void ResetPlayerDataStore()
    {
        // Only fields are reset here; no manager is told, and the reward list is replaced with a
        // new empty list.
        this.levelUpRewardsList = new List<LevelUpReward>();
        this.mainCoreSpeedPercent = 0f;
        this.mainCoreBoostPercent = 0f;
        this.coresHealthPercent = 0;
        this.mainCoreHealthPercent = 0;
        this.CoresRateOfFirePercent = 0;
        this.CoresDamagePercent = 0;
        this.CoresRangePercent = 0;

        this.mainCoreRateOfFireBoostPercent = 0;
        this.mainCoreDamagBoostPercent = 0;
        this.mainCoreRangeBoostPercent = 0;
    }

    /// <summary>
    /// Set the level up data to the list of levelupRewards
    /// </summary>
    /// <param name="levelUpReward"> The level up data</param>
    public void AddLevelUpReward(LevelUpReward levelUpReward)
    {
        // Duplicates are allowed, so adding the same reward again raises its stack count.
        this.levelUpRewardsList.Add(levelUpReward);

        foreach (Core core in levelUpReward.coresList)
        {
            PlayerCoresManager.Instance.RefreshCores(core);

            // When the turret core is among the listed cores, the turret and the main core's
            // health are refreshed as well, because main-core health reads the turret core's
            // level-up health percent.
            if (PlayerTurretManager.Instance.GetTurretCore() == core)
            {
                PlayerTurretManager.Instance.RefreshTurret();
                PlayerCoresManager.Instance.RefreshMainCoreHealth();
            }

        }
    }

    /// <summary>
    /// Check if the data can be added from the levelUpsAllowed varaible
    /// </summary>
    /// <param name="levelUpReward"> the level up data</param>
    /// <returns></returns>
    public bool CheckLevelUpRewardsCount(LevelUpReward levelUpReward)
    {
        // A reward that was added twice gives 2 < 3 and returns true; after a third add it gives 3
        // < 3 and returns false.
        return (GetLevelUpRewardsCount(levelUpReward) < levelUpsAllowed);
    }

    /// <summary>
    /// Return the count of the level up data
    /// </summary>
    /// <param name="levelUpReward"> the level up data</param>
    /// <returns></returns>
    public int GetLevelUpRewardsCount(LevelUpReward levelUpReward)
    {
        int count = 0;
        foreach (LevelUpReward levelup in this.levelUpRewardsList)
        {
            if (levelup == levelUpReward)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Return the count of the core
    /// </summary>
    /// <param name="core"> the core</param>
    /// <returns></returns>
    public int GetLevelUpRewardsCount(Core core)
    {
        // Each appearance of the core in any reward counts, so a core listed in two different
        // rewards, or in one reward stacked twice, counts 2.
        int count = 0;
        foreach (LevelUpReward levelup in this.levelUpRewardsList)
        {
            foreach (Core tempCore in levelup.coresList)
            {
                if (tempCore == core)
                {
                    count += 1;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Return the count of the drone
    /// </summary>
    /// <param name="drone"> the drone</param>
    /// <returns></returns>
    public int GetLevelUpRewardsCount(Drone drone)
    {
        int count = 0;
        foreach (LevelUpReward levelup in this.levelUpRewardsList)
        {
            // Only drone rewards are searched; other rewards add nothing to a drone's count.
            if(levelup is DroneLevelUpReward)
            {
                foreach (Drone tempDrone in ((DroneLevelUpReward)levelup).dronesList)
                {
                    if (tempDrone == drone)
                    {
                        count += 1;
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Return the level up data of the core
    /// </summary>
    /// <param name="core"> the core</param>
    /// <returns></returns>
    public LevelUpReward GetLevelUpReward(Core core)
    {
        // Returns the first reward in order of addition that lists the core, or null when none
        // does.
        foreach (LevelUpReward levelUp in this.levelUpRewardsList)
        {
            foreach (Core tempCore in levelUp.coresList)
            {
                if (tempCore == core)
                {
                    return levelUp;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Return the level up data of the drone
    /// </summary>
    /// <param name="drone"> the drone</param>
    /// <returns></returns>
    public DroneLevelUpReward GetLevelUpReward(Drone drone)
    {
        foreach (LevelUpReward levelUp in this.levelUpRewardsList)
        {
            if(levelUp is DroneLevelUpReward)
            {
                DroneLevelUpReward droneLevelUp = (DroneLevelUpReward)levelUp;
                foreach (Drone tempDrone in droneLevelUp.dronesList)
                {
                    if (tempDrone == drone)
                    {
                        return droneLevelUp;
                    }
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Check if the core has a level up reward
    /// </summary>
    /// <param name="core"> The core</param>
    /// <returns></returns>
    public bool CanLevelUp(Core core)
    {
        // Gives the same result as checking that GetLevelUpReward(core) is not null.
        foreach (LevelUpReward levelup in this.levelUpRewardsList)
        {
            foreach (Core tempCore in levelup.coresList)
            {
                if (tempCore == core)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Get the level up reward health percent
    /// </summary>
    /// <param name="core"> the core</param>
    /// <returns></returns>
    public float GetLevelUpHealthPercent(Core core)
    {
        LevelUpReward core_levelUp = GetLevelUpReward(core);
        if (core_levelUp == null)
        {
            return 0;
        }

        // Multiplies the first matching reward's CoreHealthPercent by the core's total count
        // across all rewards. For example, 0.1 with the core listed 3 times gives 0.3. If
        // different rewards list the core, the first one's percent is applied to the combined
        // count.
        return core_levelUp.CoreHealthPercent * GetLevelUpRewardsCount(core);
    }

    public float GetCoresRangePercent()
    {
        return CoresRangePercent;
    }

    public void AddRangePercent(float addedPercent)
    {
        // This is the pattern every Add method follows: add, clamp, then notify. For example, 1.9
        // plus 0.5 gives 2.4, which is stored as 2, and every core is then refreshed so it reads
        // the new value.
        CoresRangePercent += addedPercent;
        CoresRangePercent = clampPercent(CoresRangePercent);
        PlayerCoresManager.Instance.RefreshCores();
    }

    public float GetCoresRateOfFirePercent()
    {
        return CoresRateOfFirePercent;
    }

    public void AddRateOfFirePercent(float addedPercent)
    {
        CoresRateOfFirePercent += addedPercent;
        CoresRateOfFirePercent = clampPercent(CoresRateOfFirePercent);
        PlayerCoresManager.Instance.RefreshCores();
    }

    public float GetCoresDamagePercent()
    {
        return CoresDamagePercent;
    }

    public void AddTurretsDamagePercent(float addedPercent)
    {
        CoresDamagePercent += addedPercent;
        CoresDamagePercent = clampPercent(CoresDamagePercent);
        PlayerCoresManager.Instance.RefreshCores();
    }

    public float GetCoresHealthPercent()
    {
        return coresHealthPercent;
    }

    public void AddCoresHealthPercent(float addedPercent)
    {
        coresHealthPercent += addedPercent;
        coresHealthPercent = clampPercent(coresHealthPercent);
        // Only core health is refreshed here, not the full core state that the other core bonuses
        // refresh.
        PlayerCoresManager.Instance.RefreshCoresHealth();
    }

    public float GetCoreHealthPercent(Core core)
    {
        // The sum of the shared bonus and the core's level-up bonus is not clamped, so it can
        // exceed maxStatsPercentage.
        return coresHealthPercent + GetLevelUpHealthPercent(core);
    }

    public float GetMainCoreHealthPercent()
    {
        return mainCoreHealthPercent;
    }

    public void AddMainCoreHealthPercent(float addedPercent)
    {
        mainCoreHealthPercent += addedPercent;
        mainCoreHealthPercent = clampPercent(mainCoreHealthPercent);

        // RefreshMainCoreHealth reads the new value back through GetMainCoreHealthPercent(Core).
        PlayerCoresManager.Instance.RefreshMainCoreHealth();
    }

    public float GetMainCoreHealthPercent(Core core)
    {
        return mainCoreHealthPercent + GetLevelUpHealthPercent(core);
    }

    public float GetMainCoreSpeedPercent()
    {
        return mainCoreSpeedPercent;
    }

    public void AddMainCoreSpeedPercent(float addedPercent)
    {
        mainCoreSpeedPercent += addedPercent;
        mainCoreSpeedPercent = clampPercent(mainCoreSpeedPercent);
        // Engine power is recomputed from the new speed bonus and pushed to PlayerMovement.
        float enginePower = GetEnginePower();

        PlayerMovement.Instance.UpdateEngine(enginePower);
    }

    public float GetMainCoreBoostPercent()
    {
        return mainCoreBoostPercent;
    }

    public void AddMainCoreBoostPercent(float addedPercent)
    {
        this.mainCoreBoostPercent += addedPercent;
        this.mainCoreBoostPercent = clampPercent(this.mainCoreBoostPercent);
        // The clamped boost power is recomputed and sent to the boost controller.
        float engineBoostPower = GetBoostEnginePower();

        PlayerEngineBoostController.Instance.UpdateBoostEngine(engineBoostPower);
    }

    public float GetMainCoreRateOfFirePercent()
    {
        return mainCoreRateOfFireBoostPercent;
    }

    public void AddMainCoreRateOfFireBoost(float addedPercent)
    {
        this.mainCoreRateOfFireBoostPercent += addedPercent;
        this.mainCoreRateOfFireBoostPercent = clampPercent(this.mainCoreRateOfFireBoostPercent);
        // The turret receives the clamped total, not the delta just added; the damage and range
        // boosts below work the same way.
        PlayerTurretManager.Instance.UpdateTurretRateOfFire(this.mainCoreRateOfFireBoostPercent);
    }

    public float GetMainCoreDamagePercent()
    {
        return mainCoreDamagBoostPercent;
    }

    public void AddMainCoreDamageBoost(float addedPercent)
    {
        mainCoreDamagBoostPercent += addedPercent;
        mainCoreDamagBoostPercent = clampPercent(mainCoreDamagBoostPercent);
        PlayerTurretManager.Instance.UpdateTurretDamage(mainCoreDamagBoostPercent);
    }

    public float GetMainCoreRangePercent()
    {
        return mainCoreRangeBoostPercent;
    }

    public void AddMainCoreRangeBoost(float addedPercent)
    {
        this.mainCoreRangeBoostPercent += addedPercent;
        this.mainCoreRangeBoostPercent = clampPercent(this.mainCoreRangeBoostPercent);
        PlayerTurretManager.Instance.UpdateTurretRange(this.mainCoreRangeBoostPercent);
    }

    public TurretCore GetMainTurretCore()
    {
        return this.mainTurretCore;
    }

    public int GetMaxHQDronesCount()
    {
        return this.maxHQDronesCount;
    }

    public bool CanAddHQDrones(int count)
    {
        // The limit is inclusive: with 28 drones, adding 2 reaches 30 and is allowed.
        return (PlayerDronesManager.Instance.dronesCount + count <= GetMaxHQDronesCount());
    }

    public List<Drone> GetMainCoreDronesList()
    {
        return playerDronesList;
    }

    /// <summary>
    /// Get the Player detection range
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerDetectionRange()
    {
        return playerDetectionRange;
    }

    /// <summary>
    /// Get the Player Damage Modifier
    /// </summary>
    /// <returns></returns>
    public static float GetDamageModifier()
    {
        return damageModifier;
    }

    /// <summary>
    /// Get the Player Acceleration Power
    /// </summary>
    /// <returns></returns>
    public static float GetAccelrationPower()
    {
        return accelrationPower;
    }

    /// <summary>
    /// Get the Player Deceleration Power
    /// </summary>
    /// <returns></returns>
    public static float GetDeaccelrationPower()
    {
        return deaccelrationPower;
    }

    /// <summary>
    /// Get the Player fuel Recharge Rate
    /// </summary>
    /// <param name="percent"> the percent</param>
    /// <returns></returns>
    public static float GetFuelRechargeRate(float percent = 0)
    {
        return UnityEngineSystem.GetTickAmount(fuelRechargeRate, percent);
    }

    /// <summary>
    /// Get the Player fuel Consumption Rate
    /// </summary>
    /// <param name="percent"> the percent</param>
    /// <returns></returns>
    public static float GetFuelConsumptionRate(float percent = 0)
    {
        return UnityEngineSystem.GetTickAmount(fuelConsumptionRate, percent);
    }

    /// <summary>
    /// Get the Player fuel Recharge Delay
    /// </summary>
    /// <param name="percent"> the percent</param>
    /// <returns></returns>
    public static float GetFuelRechargeDelay(float percent = 0)
    {
        return UnityEngineSystem.CalcPercent(fuelRechargeDelay, percent);
    }

    public int GetMaxBuiltCores()
    {
        return maxBuiltCores;
    }

    public int GetBuildingLimitX()
    {
        return buildingLimitX;
    }

    public int GetBuildingLimitY()
    {
        return buildingLimitY;
    }

    public int GetShipMaxSize()
    {
        // With both limits at 5, this gives (5*2+2) * (5*2+2) - 4 = 12 * 12 - 4 = 140.
        return (GetBuildingLimitY() * 2 + 2) * (GetBuildingLimitX() * 2 + 2) - 4;
    }

    /// <summary>
    /// Get the Player Engine Power
    /// </summary>
    /// <returns></returns>
    public float GetEnginePower()
    {
        // The base power of 3 is scaled by the speed bonus and then clamped between 2 and 4, so
        // large bonuses stop having an effect once they hit either bound.
        return Mathf.Clamp(UnityEngineSystem.CalcPercent(enginePower, mainCoreSpeedPercent), minEnginePower, maxEnginePower);
    }

    public bool CanChangeEnginePower(float percent)
    {
        if (percent < 0)
        {
            // A negative change is allowed only while power is above the minimum, and a zero or
            // positive change only while it is below the maximum. At 4, any positive percent
            // returns false.
            return GetEnginePower() > minEnginePower;
        }

        return GetEnginePower() < maxEnginePower;
    }

    /// <summary>
    /// Get the Boss Engine Power
    /// </summary>
    /// <returns></returns>
    public float GetBossEnginePower()
    {
        // This returns the base enginePower and ignores mainCoreSpeedPercent.
        return enginePower;
    }

    public float GetBoostEnginePower()
    {
        // The lower bound is the base boost power itself, so with default values a negative boost
        // bonus cannot take the result below 2.
        return Mathf.Clamp(UnityEngineSystem.CalcPercent(boostEnginePower, mainCoreBoostPercent), boostEnginePower, maxBoostEnginePower);
    }

    public bool IsMaxEngineBoostPower()
    {
        // The check uses the unclamped value, so it is true once the raw result reaches or passes
        // maxBoostEnginePower.
        return UnityEngineSystem.CalcPercent(boostEnginePower, mainCoreBoostPercent) >= maxBoostEnginePower;
    }


    public static float GetStartEngineSize()
    {
        return startEngineSize;
    }

    public static float GetBoostEngineSize()
    {
        return boostEngineSize;
    }
}
