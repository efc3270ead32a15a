/*
 * Basic reward that hands out rewardCount units of its type at once. Selection, the selectability
 * check and the title all carry the count, and the cursor is set to the hand with that count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Count Reward", menuName = "ScriptableObjects/Rewards/New Count Reward")]
public class CountBasicReward : BasicReward
{
    [Space]
    [Header("Count Reward Data")]
    public int rewardCount;

    public override string GetRewardTitle()
    {
        if (rewardCount == 1)
            return Singleton<LocalizationSystem>.Instance.GetIDString(rewardTextID);

        // With rewardCount 4 the title reads "x4 " plus the localized text.
        return "x"+rewardCount+" " + Singleton<LocalizationSystem>.Instance.GetIDString(rewardTextID);
    }

    public override void SelectReward()
    {
        SceneSingleton<PlayerRewardsManager>.Instance.SelectCountReward(rewardType , rewardCount);

        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, rewardCount);

    }

    public override bool CanSelectReward()
    {
        return SceneSingleton<PlayerRewardsManager>.Instance.CanSelectReward(rewardType, rewardCount) && base.CanSelectReward();
    }

    /// <summary>
    /// New assets start with a count of one. A serialized value set in the inspector replaces it
    /// when the asset loads.
    /// </summary>
    public CountBasicReward()
    {
        rewardCount = 1;
    }

}
