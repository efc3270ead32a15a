/*
 * Adds amounts to Steam integer stats by reading each stat and writing back the sum, and SaveStats
 * then stores them. Both do nothing unless Steam was initialized when Start ran.
 */
using Steamworks;
using UnityEngine;

/// <summary>
/// Adds a run's counts to the player's Steam int stats.
/// </summary>
public class SteamStatsManager : Singleton<SteamStatsManager>
{
    bool isSteamInitialized;

    void Start()
    {
        isSteamInitialized = SteamManager.Initialized;
    }

    public void ADDINTStat(string statName, int amount)
    {
        if (!isSteamInitialized) { return; }

        int currentValue;
        SteamUserStats.GetStat(statName, out currentValue);
        // The new value stays local until SaveStats calls StoreStats.
        SteamUserStats.SetStat(statName, currentValue + amount);
    }

    public void SaveStats()
    {
        if (!isSteamInitialized) { return; }

        SteamUserStats.StoreStats();
    }
}
