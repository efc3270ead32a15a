/*
 * Counts gameplay events during a session and turns them into Steam stats and achievements. Plain
 * counters grow only through the Add_ methods. SaveStats passes each one, under its stat key, to
 * SteamStatsManager, and ResetStats zeroes them. Typed counts go through Add_AchievementTypes,
 * which compares the running total with the thresholds built in BuildAchievements and calls the
 * matching Complete_ callback, which unlocks the achievement through SteamAchievementsManager.
 * Start must run BuildAchievements and ResetStats before any Add_AchievementTypes call, because
 * both dictionaries are null until then. The mission-end methods unlock achievements directly from
 * the values passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameAchievementsManager : Singleton<GameAchievementsManager>
{
    /// <summary>
    /// Fetched in Start; every use goes through ?., so a null manager turns those calls into
    /// no-ops.
    /// </summary>
    SteamAchievementsManager steamAchievementsManager;
    SteamStatsManager steamStatsManager;

    /// <summary>
    /// Progress per achievement type, made by ResetStats: in Start, then at each mission's load.
    /// </summary>
    Dictionary<AchievementTypes, int> AchievementTypesDictionary;
    /// <summary>
    /// Holds the threshold and unlock callback for each achievement type; only the six types added
    /// in BuildAchievements appear here.
    /// </summary>
    Dictionary<AchievementTypes, Achievement> AchievementsDictionary;

    /// <summary>
    /// Per-session counters, zeroed by ResetStats and handed to Steam by SaveStats.
    /// </summary>
    int MiniBossKilled = 0;
    int MidBossKilled = 0;
    int EndBossKilled = 0;
    int bossesKilled = 0;

    int packsOpened = 0;
    int scrapsCollected = 0;

    int bulletsFired = 0;
    int shipsDestroyed = 0;
    int fleetsDestroyed = 0;
    int stationsDestroyed = 0;
    int asteroidsDestroyed = 0;
    int containersDestroyed = 0;

    void Start()
    {
        steamAchievementsManager = Singleton<SteamAchievementsManager>.Instance;
        steamStatsManager = Singleton<SteamStatsManager>.Instance;

        BuildAchievements();
        ResetStats();
    }

    public void ActivateAchievement(string ID)
    {
        steamAchievementsManager?.SetAchievement(ID);
    }

    public void BuildAchievements()
    {
        AchievementsDictionary = new Dictionary<AchievementTypes, Achievement>();

        // Each entry pairs a type, the count that completes it and the method that unlocks it; Add
        // throws on a repeated type, so each type has at most one threshold.
        Achievement achTemp = new Achievement(AchievementTypes.minesCount, 50, Complete_MINES_50);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
        achTemp = new Achievement(AchievementTypes.dronesCount, 40, Complete_DRONES_40);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
        achTemp = new Achievement(AchievementTypes.HQDronesCount, 25, Complete_HIVEMIND);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
        achTemp = new Achievement(AchievementTypes.shieldCount, 5, Complete_SHIELD_5);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
        achTemp = new Achievement(AchievementTypes.fuelCount, 5, Complete_FUEL_5);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
        achTemp = new Achievement(AchievementTypes.chipsCount, 6, Complete_CHIPS_6);
        AchievementsDictionary.Add(achTemp.achievementType, achTemp);
    }

    public void ResetStats()
    {
        ResetBossStats();
        ResetBuildStats(); 
        ResetPewStats();

        // A fresh dictionary with a zero for every enum value, so the indexer in
        // Add_AchievementTypes always finds its key.
        AchievementTypesDictionary = new Dictionary<AchievementTypes, int>();
        foreach (AchievementTypes item in Enum.GetValues(typeof(AchievementTypes)))
        {
            AchievementTypesDictionary.Add(item, 0);
        }
    }

    /// <summary>
    /// Counters are not cleared here; a second call without ResetStats passes the same totals
    /// again.
    /// </summary>
    public void SaveStats()
    {
        SaveBossStats();
        SaveBuildStats();
        SavePewStats();

        steamStatsManager?.SaveStats();
    }

    public void Add_AchievementTypes(AchievementTypes AchievementType, int amount = 1)
    {
        // Example: with 49 mines counted, Add_AchievementTypes(minesCount) makes the total 50, and
        // the check then fires Complete_MINES_50.
        AchievementTypesDictionary[AchievementType] += amount;
        CheckAchievementTypesDictionary(AchievementType, AchievementTypesDictionary[AchievementType]);
    }
    protected void CheckAchievementTypesDictionary(AchievementTypes AchievementType, int amount)
    {
        // Types without an Achievement are still counted but unlock nothing. Once the total
        // reaches the threshold, every later add calls the callback again, and SetAchievement
        // skips achievements that are already unlocked.
        if (AchievementsDictionary.ContainsKey(AchievementType) && AchievementsDictionary[AchievementType].completedAmount <= amount)
        {
            AchievementsDictionary[AchievementType].completedAction();
        }
    }

    void SaveBossStats()
    {
        steamStatsManager?.ADDINTStat("stat_MiniBossKilled", MiniBossKilled);
        steamStatsManager?.ADDINTStat("stat_MidBossKilled", MidBossKilled);
        steamStatsManager?.ADDINTStat("stat_EndBossKilled", EndBossKilled);
        steamStatsManager?.ADDINTStat("stat_BossesKilled", bossesKilled);
    }

    void ResetBossStats()
    {
        MiniBossKilled = 0;
        MidBossKilled = 0;
        EndBossKilled = 0;
        bossesKilled = 0;
    }

    public void Add_BossKilled(AIThreatLevel aIThreatLevel)
    {
        switch (aIThreatLevel)
        {
            case AIThreatLevel.MiniBoss:
                MiniBossKilled++;
                break;
            case AIThreatLevel.MidBoss:
                MidBossKilled++;
                break;
            case AIThreatLevel.Boss:
                EndBossKilled++;
                break;
            default:
                break;
        }

        // Every call bumps bossesKilled, even for threat levels outside the three cases; a MidBoss
        // adds one to MidBossKilled and one here.
        bossesKilled++;
    }

    public void EndlessMissionCompleted(float secondsSurvived)
    {
        // The cast truncates: 1799 seconds give 29 minutes, which unlocks only ACH_ENDLESS_15;
        // 1800 seconds give 30 and unlock both, because the checks are independent.
        int minutesSurvived = (int)(secondsSurvived / 60);

        if (minutesSurvived >= 15)
        {
            ActivateAchievement("ACH_ENDLESS_15");
        }
        if (minutesSurvived >= 30)
        {
            ActivateAchievement("ACH_ENDLESS_30");
        }
    }
    public void GAMissionCompleted(float fleetPercent)
    {
        // fleetPercent is a fraction, so 1f means the whole fleet.
        if (fleetPercent >= 1f)
        {
            ActivateAchievement("ACH_GA100");
        }
    }
    public void BHMissionCompleted(bool isBossKilled)
    {
        // Unlocks when the mission ends without the boss killed.
        if (!isBossKilled)
        {
            ActivateAchievement("ACH_WEASEL");
        }
    }
    public void SProtectMissionCompleted(float stationPercent)
    {
        // The threshold is 0.75 of the station, expressed as a fraction.
        if (stationPercent >= 0.75f)
        {
            ActivateAchievement("ACH_SP75");
        }
    }

    void SaveBuildStats()
    {
        steamStatsManager?.ADDINTStat("stat_PacksOpened", packsOpened);
        steamStatsManager?.ADDINTStat("stat_ScrapsCollected", scrapsCollected);
    }

    void ResetBuildStats()
    {
        packsOpened = 0;
        scrapsCollected = 0;
    }

    public void Add_PacksOpened(int amount = 1)
    {
        packsOpened += amount;
    }

    public void Add_ScrapsCollected(int amount = 1)
    {
        scrapsCollected += amount;
    }

    /// <summary>
    /// The six private Complete_ callbacks run only through AchievementsDictionary, once their
    /// threshold is met.
    /// </summary>
    void Complete_MINES_50()
    {
        ActivateAchievement("ACH_MINES_50");
    }

    void Complete_DRONES_40()
    {
        ActivateAchievement("ACH_DRONES_40");
    }

    void Complete_HIVEMIND()
    {
        ActivateAchievement("ACH_HIVEMIND");
    }

    void Complete_SHIELD_5()
    {
        ActivateAchievement("ACH_SHIELD_5");
    }

    void Complete_FUEL_5()
    {
        ActivateAchievement("ACH_FUEL_5");
    }

    void Complete_CHIPS_6()
    {
        ActivateAchievement("ACH_CHIPS_6");
    }

    public void Complete_SUPERWEAPON(int chipsCount)
    {
        // The chip count comes from the caller and is not stored; four or more unlocks the
        // achievement.
        if (chipsCount >= 4)
        {
            ActivateAchievement("ACH_SUPERWEAPON");
        }
    }

    void SavePewStats()
    {
        steamStatsManager?.ADDINTStat("stat_BulletsFired", bulletsFired);
        steamStatsManager?.ADDINTStat("stat_ShipsDestroyed", shipsDestroyed);
        steamStatsManager?.ADDINTStat("stat_FleetsDestroyed", fleetsDestroyed);
        steamStatsManager?.ADDINTStat("stat_StationsDestroyed", stationsDestroyed);
        steamStatsManager?.ADDINTStat("stat_AsteroidsDestroyed", asteroidsDestroyed);
        steamStatsManager?.ADDINTStat("stat_ContainersDestroyed", containersDestroyed);
    }

    void ResetPewStats()
    {
        bulletsFired = 0;
        shipsDestroyed = 0;
        fleetsDestroyed = 0;
        stationsDestroyed = 0;
        asteroidsDestroyed = 0;
        containersDestroyed = 0;
    }

    public void Add_BulletsFired(int amount = 1)
    {
        bulletsFired += amount;
    }

    public void Add_ShipsDestroyed(int amount = 1)
    {
        shipsDestroyed += amount;
    }

    /// <summary>
    /// Patrols are tallied in the fleets counter and saved as stat_FleetsDestroyed.
    /// </summary>
    public void Add_PatrolsDestroyed(int amount = 1)
    {
        fleetsDestroyed += amount;
    }

    public void Add_StationsDestroyed(int amount = 1)
    {
        stationsDestroyed += amount;
    }

    public void Add_AsteroidsDestroyed(int amount = 1)
    {
        asteroidsDestroyed += amount;
    }

    public void Add_ContainersDestroyed(int amount = 1)
    {
        containersDestroyed += amount;
    }

    /// <summary>
    /// Lab unlocks have no condition here; the caller decides when it is met.
    /// </summary>
    public void Complete_LabHalfUnlocked()
    {
        ActivateAchievement("ACH_LAB_HALF");
    }

    public void Complete_LabFullUnlocked()
    {
        ActivateAchievement("ACH_LAB_FULL");
    }

    public void Complete_LabCommonUnlocked()
    {
        ActivateAchievement("ACH_LAB_COMMON");
    }

    public void Complete_LabRareUnlocked()
    {
        ActivateAchievement("ACH_LAB_RARE");
    }

    public void Complete_LabEpicUnlocked()
    {
        ActivateAchievement("ACH_LAB_EPIC");
    }

    public void Complete_LabLegendaryUnlocked()
    {
        ActivateAchievement("ACH_LAB_LEGENDARY");
    }
}
