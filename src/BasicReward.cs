/*
 * Reward asset for a single reward type. Selecting it passes the type to the scene's
 * PlayerRewardsManager, and both its title and its pop-up text come from localizing rewardTextID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Basic Reward", menuName = "ScriptableObjects/Rewards/New Basic Reward")]
public class BasicReward : Reward
{
    [Space]
    [Header("Basic Reward Data")]
    [SerializeField] protected string rewardTextID;
    [SerializeField] protected RewardTypes rewardType;
    [SerializeField] protected Sprite rewardSprite;


    public override void SelectReward()
    {
        SceneSingleton<PlayerRewardsManager>.Instance.SelectReward(rewardType);
    }

    public override bool CanConflictReward(Reward reward)
    {
        // A reward that is not a BasicReward or a subclass of it never conflicts. Two basic
        // rewards, CountBasicReward included, conflict only when they share a rewardType.
        if (!(reward is BasicReward))
            return false;

        return ((BasicReward)reward).rewardType == rewardType;
    }

    public override string GetRewardTitle()
    {
        return Singleton<LocalizationSystem>.Instance.GetIDString(rewardTextID);
    }

    public override Sprite GetRewardSprite()
    {
        return rewardSprite;
    }

    public override void AddRewardPopUpText()
    {
        SceneSingleton<PopUpTextManager>.Instance.AddPopUpText(Singleton<LocalizationSystem>.Instance.GetIDString(rewardTextID), 0f);
    }

}
