/*
 * Tracks scraps collected during a run and the level they buy. AddScraps adds to the total. On
 * reaching ScrapsToLevel, it subtracts the threshold, raises the level and recomputes the
 * threshold. It then reports the remainder through OnScrapChange and the XP slider. The threshold
 * is ScrapsPerCore times the owned cores plus the available rewards, so it grows as those counts
 * grow. Start must run before AddScraps, because it fetches the managers and UI used there.
 */
using System;
using UnityEngine;

public class InGameEconomySystem : SceneSingleton<InGameEconomySystem>
{
    private int currentScraps = 0;

    private float ScrapsPerCore = 2;
    private int ScrapsToLevel = 10;

    private int currentLevel = 0;

    private InGameEconomyUISystem inGameEconomyUISystem;

    private PlayerCoresManager playerCoresManager;
    private RewardSystemManager rewardSystemManager;

    public event Action<int> OnScrapChange;
    public event Action OnLevelUp;

    private void Start()
    {
        playerCoresManager = SceneSingleton<PlayerCoresManager>.Instance;
        rewardSystemManager = SceneSingleton<RewardSystemManager>.Instance;
        inGameEconomyUISystem = FindObjectOfType<InGameEconomyUISystem>();

        ScrapsPerCore = Singleton<RewardDataStore>.Instance.GetScrapsPerRewardPack();

        UpdateScrapsToLevelUp();
    }

    public int GetCurretLevel()
    {
        return currentLevel;
    }

    public void AddScraps(int scrap)
    {
        currentScraps += scrap;

        // At most one level is gained per call. For example, with a threshold of 10, a total of 8
        // plus 5 gives 13, which becomes 3 and raises the level by one.
        if (currentScraps >= ScrapsToLevel)
        {
            currentScraps -= ScrapsToLevel;

            if (currentScraps < 0)
            {
                currentScraps = 0;
            }

            AddLevel();
        }

        OnScrapChange?.Invoke(currentScraps);
        inGameEconomyUISystem.UpdateXP(currentScraps);
    }

    public void AddLevel()
    {
        currentLevel++;

        OnLevelUp?.Invoke();
        // The threshold is recomputed right after the level changes, from the current core and
        // reward counts.
        UpdateScrapsToLevelUp();
    }

    public void UpdateScrapsToLevelUp()
    {
        int cores = playerCoresManager.GetCoresCount() + rewardSystemManager.GetAvilableRewardsCount();

        // Zero cores count as one. For example, ScrapsPerCore 2 with 3 cores and 2 rewards gives a
        // threshold of 10.
        ScrapsToLevel = Mathf.RoundToInt(ScrapsPerCore * (cores == 0 ? 1 : cores));

        inGameEconomyUISystem.SetMaxXP(ScrapsToLevel);
    }

    /// <summary>
    /// Uses the same formula as the level threshold, but with owned cores only.
    /// </summary>
    public int GetCurrentPackCost()
    {
        int cores = playerCoresManager.GetCoresCount();

        // Counts cores only, without available rewards.
        return Mathf.RoundToInt(ScrapsPerCore * (cores == 0 ? 1 : cores));
    }
}
