/*
 * Reward asset that builds a turret of the given core on the player's main core and then refreshes
 * the main core's health. It can be chosen only when the main turret does not already use that
 * core and the base unlock and toggle checks pass. Its level is the count of level-up rewards
 * stored for the core, and its title, sprite and pop-up text come from the core.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Main Turret Reward", menuName = "ScriptableObjects/Rewards/New Main Turret Reward")]
public class MainCoreTurretReward : Reward
{
    [Space, Header("MainCoreTurret Reward Data")]
    public Core core;

    public override bool CanSelectReward()
    {
        return !PlayerTurretManager.Instance.IsSameCore(core) && base.CanSelectReward();
    }

    public override void SelectReward()
    {
        PlayerTurretManager.Instance.BuildPlayerTurret(PlayerCoresManager.Instance.GetMainCoreController(), core);
        PlayerCoresManager.Instance.RefreshMainCoreHealth();
    }

    public override int GetRewardLevel()
    {
        return PlayerDataStore.Instance.GetLevelUpRewardsCount(core);
    }

    public override string GetRewardTitle()
    {
        return string.Format(LocalizationSystem.Instance.GetIDString("Part_HQ"), core.GetCoreTitle());
    }

    public override Sprite GetRewardSprite()
    {
        return core.GetCoreSprite();
    }

    public override void AddRewardPopUpText()
    {
        string localizationText = LocalizationSystem.Instance.GetIDString("PopUpText_HQTurret");
        localizationText = string.Format(localizationText, core.GetCoreTitle());

        PopUpTextManager.Instance.AddPopUpText(localizationText
        , 0);
    }
}
