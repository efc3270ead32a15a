/*
 * Basic reward that applies a signed percent to its reward type through the rewards manager, and
 * that manager also decides whether this percent may still be selected.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Percent Reward", menuName = "ScriptableObjects/Rewards/New Percent Reward")]
public class PercentBasicReward : BasicReward
{
    /// <summary>
    /// The inspector limits this to -1 through 1; the same value is passed to the pop-up text as
    /// its numeric argument.
    /// </summary>
    [Range(-1.0f, 1.000f)]
    [SerializeField] private float percent = 0.5f;

    public override bool CanSelectReward()
    {
        return PlayerRewardsManager.Instance.CanSelectPercentReward(rewardType, percent) && base.CanSelectReward();
    }

    public override void SelectReward()
    {
        PlayerRewardsManager.Instance.SelectPercentReward(rewardType,percent);
    }

    public override void AddRewardPopUpText()
    {
        PopUpTextManager.Instance.AddPopUpText(LocalizationSystem.Instance.GetIDString(rewardTextID)
        , percent);
    }
}
