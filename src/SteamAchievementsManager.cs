/*
 * Unlocks and resets Steam achievements; every call does nothing unless Steam was initialized when
 * Start ran.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievementsManager : Singleton<SteamAchievementsManager>
{
    bool isSteamInitialized;

    void Start()
    {
        isSteamInitialized = SteamManager.Initialized;

        if (!isSteamInitialized) { return; }

        SteamUserStats.RequestCurrentStats();
    }

    public void SetAchievement(string achievementAPI_Name)
    {
        if (!isSteamInitialized) { return; }
        bool achievementCompleted;
        // Stats are stored only for achievements not yet unlocked, so repeated calls store
        // nothing.
        SteamUserStats.GetAchievement(achievementAPI_Name, out achievementCompleted);

        if (!achievementCompleted)
        {
            SteamUserStats.SetAchievement(achievementAPI_Name);
            SteamUserStats.StoreStats();
        }
    }

    public void ResetAchievements()
    {
        if (!isSteamInitialized) { return; }

        // Passing true clears achievements as well as stats.
        SteamUserStats.ResetAllStats(true);
    }
}
