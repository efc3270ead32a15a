/*
 * Reward asset that raises the level of a set of cores. PlayerDataStore counts how often this
 * asset was taken, and that count gates selection and drives the star level. Title, sprite and
 * pop-up text all use the first core, so coresList must not be empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Level Up Reward", menuName = "ScriptableObjects/Rewards/Level Up Rewards/New Level Up Reward")]
public class LevelUpReward : Reward
{
    [Space]
    [Header("LevelUp Reward Data")]
    public List<Core> coresList;
    [Range(0f, 1f)] public float CoreHealthPercent;
    public override int GetRewardLevel()
    {
        // Adds one so the panel shows the level this pick would reach. After two picks the stars
        // show 3.
        return Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(this) + 1;
    }

    public int CanRewardStarCount()
    {
        // Returns the raw taken count, without the +1 that GetRewardLevel adds.
        return Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(this);
    }

    public override bool CanSelectReward()
    {
        return Singleton<PlayerDataStore>.Instance.CheckLevelUpRewardsCount(this) && base.CanSelectReward();
    }

    public override void SelectReward()
    {
        // Recording the reward raises later results from GetRewardLevel and
        // CheckLevelUpRewardsCount.
        Singleton<PlayerDataStore>.Instance.AddLevelUpReward(this);
    }

    public override string GetRewardTitle()
    {
        return string.Format(Singleton<LocalizationSystem>.Instance.GetIDString("PopUpText_LevelUp") , coresList[0].GetCoreTitle());
    }

    public override Sprite GetRewardSprite()
    {
        return coresList[0].GetCoreSprite();
    }

    public override void AddRewardPopUpText()
    {
        string tempRewardString = Singleton<LocalizationSystem>.Instance.GetIDString("PopUpText_LevelUp");
        tempRewardString = string.Format(tempRewardString, coresList[0].GetCoreTitle());
        SceneSingleton<PopUpTextManager>.Instance.AddPopUpText(tempRewardString, 0);
    }

}
