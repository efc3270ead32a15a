/*
 * Checks and applies level-up rewards for the player. Count rewards act on cores through
 * PlayerBuildingManager and are gated by how many cores PlayerCoresManager holds. Percent rewards
 * add to stored percentages in PlayerDataStore and are gated by its CanAddPercent limits. Callers
 * pair a CanSelect method with the matching Select method. Applying a percent reward refreshes the
 * stats panel. Start must run before any check, because it caches both managers.
 */
using UnityEngine;

public class PlayerRewardsManager : SceneSingleton<PlayerRewardsManager> {
    private PlayerDataStore playerDataStore;
    private PlayerCoresManager playerCoresManager;
    void Start() {
        playerDataStore = Singleton<PlayerDataStore>.Instance;
        playerCoresManager = SceneSingleton<PlayerCoresManager>.Instance;
    }

    /// <summary>
    /// Returns true for any reward type not listed below, so such rewards are always offered.
    /// </summary>
    public bool CanSelectReward(RewardTypes rewardType, int count) {
        switch (rewardType) {
            case RewardTypes.DuplicateCoresCount:
                // Duplicating needs at least one core, plus room for count more cores.
                return playerCoresManager.GetCoresCount() >= 1 && playerCoresManager.CanAddCore(count);
            case RewardTypes.SwitchCoresCount:
                // Switching swaps two cores, so at least two must exist.
                return playerCoresManager.GetCoresCount() >= 2;
            case RewardTypes.MoveCoresCount:
                return playerCoresManager.GetCoresCount() >= 1;
            case RewardTypes.WallCoresCount:
                // Walling needs at least count cores, and PlayerCoresManager must agree they can
                // be walled.
                return playerCoresManager.GetCoresCount() >= count && playerCoresManager.CanWallCores(count);
        }
        return true;
    }

    public void SelectReward(RewardTypes rewardType) {

    }

    /// <summary>
    /// Each case only switches PlayerBuildingManager into the matching mode with the count. Other
    /// reward types do nothing here.
    /// </summary>
    public void SelectCountReward(RewardTypes rewardType, int count) {
        switch (rewardType) {
            case RewardTypes.DuplicateCoresCount:
                PlayerBuildingManager.Instance.ActivateDuplicate(count);
                break;
            case RewardTypes.SwitchCoresCount:
                PlayerBuildingManager.Instance.ActivateSwitchs(count);
                break;
            case RewardTypes.MoveCoresCount:
                PlayerBuildingManager.Instance.ActivateMove(count);
                break;
            case RewardTypes.WallCoresCount:
                PlayerBuildingManager.Instance.ActivateWall(count);
                break;
        }
    }

    /// <summary>
    /// Unlike CanSelectReward, unknown types return false here, so they are never offered.
    /// </summary>
    public bool CanSelectPercentReward(RewardTypes rewardType, float percent) {
        switch (rewardType) {
            case RewardTypes.EngineBoostPercent:
                // Engine boost also needs the boost power to be below its maximum.
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreBoostPercent(), percent) && !playerDataStore.IsMaxEngineBoostPower();
            case RewardTypes.ShipSpeedUpPercent:
                // Ship speed also needs PlayerDataStore to accept the engine power change.
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreSpeedPercent(), percent) && playerDataStore.CanChangeEnginePower(percent);
            case RewardTypes.TurretsRangePercent:
                // Each remaining case checks only whether adding percent to the current stored
                // percentage stays within CanAddPercent's limit.
                return playerDataStore.CanAddPercent(playerDataStore.GetCoresRangePercent(), percent);
            case RewardTypes.TurretsRateOfFirePercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetCoresRateOfFirePercent(), percent);
            case RewardTypes.PartsHealthPercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetCoresHealthPercent(), percent);
            case RewardTypes.TurretsDamagePercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetCoresDamagePercent(), percent);
            case RewardTypes.HQHealthPercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreHealthPercent(), percent);
            case RewardTypes.HQGunRateOfFirePercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreRateOfFirePercent(), percent);
            case RewardTypes.HQGunDamagePercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreDamagePercent(), percent);
            case RewardTypes.HQGunRangePercent:
                return playerDataStore.CanAddPercent(playerDataStore.GetMainCoreRangePercent(), percent);
        }
        return false;
    }

    /// <summary>
    /// No limit is checked here; the limits are checked only in CanSelectPercentReward.
    /// </summary>
    public void SelectPercentReward(RewardTypes rewardType, float percent) {
        switch (rewardType) {
            case RewardTypes.EngineBoostPercent:
                playerDataStore.AddMainCoreBoostPercent(percent);
                break;
            case RewardTypes.ShipSpeedUpPercent:
                playerDataStore.AddMainCoreSpeedPercent(percent);
                break;
            case RewardTypes.TurretsRangePercent:
                playerDataStore.AddRangePercent(percent);
                break;
            case RewardTypes.TurretsRateOfFirePercent:
                playerDataStore.AddRateOfFirePercent(percent);
                break;
            case RewardTypes.PartsHealthPercent:
                playerDataStore.AddCoresHealthPercent(percent);
                break;
            case RewardTypes.TurretsDamagePercent:
                playerDataStore.AddTurretsDamagePercent(percent);
                break;
            case RewardTypes.HQHealthPercent:
                playerDataStore.AddMainCoreHealthPercent(percent);
                break;
            case RewardTypes.HQGunRateOfFirePercent:
                playerDataStore.AddMainCoreRateOfFireBoost(percent);
                break;
            case RewardTypes.HQGunDamagePercent:
                playerDataStore.AddMainCoreDamageBoost(percent);
                break;
            case RewardTypes.HQGunRangePercent:
                playerDataStore.AddMainCoreRangeBoost(percent);
                break;
        }

        // The stats panel is refreshed after every percent reward so it shows the new totals.
        PlayerStatsUIController.Instance.RefreshUI();
    }
}
