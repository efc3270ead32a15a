/*
 * Reward asset that applies a positive percent to one reward type and a negative percent to
 * another in a single pick. Both percents go through PlayerRewardsManager for the check and for
 * selection, and the pick is allowed only when both pass along with the base check. It has no
 * single sprite: the panel reads the buff and debuff sprite and overlay pairs through the four
 * getters instead.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Cursed Reward", menuName = "ScriptableObjects/Rewards/New Cursed Reward")]
public class CrusedReward : Reward
{
    [Space]
    [Header("Cursed Reward Data")]
    public RewardTypes buffRewardType;

    /// <summary>
    /// Inspector range keeps the buff between 0 and 1, where 0.25 shows as 25%.
    /// </summary>
    [Range(0f,1f)]public float buffPercent;
    public Sprite buffRewardSprite;
    public Sprite buffRewardOverlaySprite;
    public string buffRewardPopUpText;

    [Space]
    public RewardTypes debuffRewardType;
    /// <summary>
    /// Inspector range keeps the debuff between -1 and 0, so the value enters the manager and the
    /// title as a negative number.
    /// </summary>
    [Range(-1f , 0f)] public float debuffPercent;
    public Sprite debuffRewardSprite;
    public Sprite debuffRewardOverlaySprite;
    public string debuffRewardPopUpText;

    public override bool CanSelectReward()
    {
        return SceneSingleton<PlayerRewardsManager>.Instance.CanSelectPercentReward(buffRewardType ,buffPercent) &&
            SceneSingleton<PlayerRewardsManager>.Instance.CanSelectPercentReward(debuffRewardType, debuffPercent)&& base.CanSelectReward();
    }

    public override void SelectReward()
    {
        SceneSingleton<PlayerRewardsManager>.Instance.SelectPercentReward(buffRewardType, buffPercent);
        SceneSingleton<PlayerRewardsManager>.Instance.SelectPercentReward(debuffRewardType, debuffPercent);
    }

    public override string GetRewardTitle()
    {
        Color color = Singleton<RewardDataStore>.Instance.GetRewardPercentBuffColor(buffPercent);
        string tempBuffRewardTitle = Singleton<LocalizationSystem>.Instance.GetIDString(buffRewardPopUpText);
        // A buffPercent of 0.25 gives the localized text, then a rich-text color tag with the hex
        // code of the buff color, then " 25% ".
        string buffRewardTitle = tempBuffRewardTitle+ " <color=#"+ ColorHelper.GetHexCode(color) +"> "+(buffPercent*100f).ToString()+"% </color>";

        // The same color lookup is used for the debuff, so the store's color choice for a negative
        // percent decides how the debuff line is tinted.
        color = Singleton<RewardDataStore>.Instance.GetRewardPercentBuffColor(debuffPercent);
        string tempDebuffRewardTitle = Singleton<LocalizationSystem>.Instance.GetIDString(debuffRewardPopUpText);
        string debuffRewardTitle = tempDebuffRewardTitle + " <color=#" + ColorHelper.GetHexCode(color)+"> " + (debuffPercent*100f).ToString() + "% </color>";

        // The buff line comes first and the debuff line second, split by a newline.
        return buffRewardTitle+"\n"+ debuffRewardTitle;
    }

    public Sprite GetBuffRewardSprite()
    {
        return buffRewardSprite;
    }

    public Sprite GetBuffRewardOverlaySprite()
    {
        return buffRewardOverlaySprite;
    }

    public Sprite GetDebuffRewardSprite()
    {
        return debuffRewardSprite;
    }

    public Sprite GetDebuffRewardOverlaySprite()
    {
        return debuffRewardOverlaySprite;
    }

    public override Sprite GetRewardSprite()
    {
        // Returns null because RewardUIPanelController shows cursed rewards with the separate buff
        // and debuff sprites.
        return null;
    }

    public override void AddRewardPopUpText()
    {
        string tempBuffRewardTitle = Singleton<LocalizationSystem>.Instance.GetIDString(buffRewardPopUpText);
        string tempDebuffRewardTitle = Singleton<LocalizationSystem>.Instance.GetIDString(debuffRewardPopUpText);

        SceneSingleton<PopUpTextManager>.Instance.AddPopUpText(tempBuffRewardTitle, tempDebuffRewardTitle, buffPercent,debuffPercent);
    }
}
