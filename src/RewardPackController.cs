/*
 * RewardPackController binds one RewardPack to an object. On SetRewardPack it splits the rewards
 * into unlocked and locked lists and fixes the pack rarity. GetRandomRewardList then draws rewards
 * from working copies, so repeated draws start from the same pool. Each pick removes the reward,
 * drops conflicting rewards and re-weights the remaining rarities. Locked rewards fill in once no
 * rarity is left. The two subclasses show the sprite and rarity color on sprite renderers or UI
 * images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardPackController : MonoBehaviour
{
    protected RewardPack rewardPack;
    protected RarityTypes packRarityType;

    //Random Reward List
    private List<Reward> packRewardsList;
    /// <summary>
    /// Drawn from only after the rarity draw has run out (rarity None).
    /// </summary>
    private List<Reward> lockedPackRewardsList;

    /// <summary>
    /// The temp_ fields are working copies rebuilt at the start of every GetRandomRewardList call.
    /// </summary>
    private List<RarityTypes> temp_rewardRarityList;
    private List<Reward> temp_packRewardsList;
    private List<Reward> temp_lockedPackRewardsList;
    private List<float> temp_packCumulativeProbabilityList;

    //Randomize Rarity
    private List<RarityTypes> rewardRarityList;
    private List<float> packCumulativeProbabilityList;

    #region Set Pack

    public RewardPack GetRewardPack()
    {
        return rewardPack;
    }

    public RarityTypes GetPackRarityType()
    {
        return packRarityType;
    }

    /// <summary>
    /// SetUpPack must run first because GetRandomPackRarity reads the rarity lists it builds.
    /// </summary>
    public virtual void SetRewardPack(RewardPack rewardPack, RarityTypes rarityType = RarityTypes.None)
    {
        this.rewardPack = rewardPack;
        SetUpPack();

        if (rarityType == RarityTypes.None)
            packRarityType = GetRandomPackRarity();
        else
            packRarityType = rarityType;
    }

    /// <summary>
    /// Copies the pack and rarity, but rebuilds the reward lists from the current unlock state.
    /// </summary>
    public virtual void SetRewardPack(RewardPackController rewardPackController)
    {
        rewardPack = rewardPackController.GetRewardPack();
        SetUpPack();

        packRarityType = rewardPackController.GetPackRarityType();
    }

    #endregion
    /// <summary>
    /// Starts at the pack rarity. A hit removes the reward, re-filters the pool against everything
    /// chosen and draws a new rarity by weight. A miss drops that rarity and redraws. When rarities
    /// run out, locked rewards are taken at random without repeats. After that, a slot gets a copy
    /// of the first reward, or null when nothing was drawn.
    /// </summary>
    public List<Reward> GetRandomRewardList(int count = 3)
    {
        temp_packRewardsList = new List<Reward>(packRewardsList);
        temp_lockedPackRewardsList = new List<Reward>(lockedPackRewardsList);
        temp_rewardRarityList = Singleton<RewardDataStore>.Instance.GetRewardsRarityTypesList(temp_packRewardsList);
        temp_packCumulativeProbabilityList = Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(temp_rewardRarityList);

        RarityTypes rewardRarityType = packRarityType;

        List<Reward> rewardList = new List<Reward>();

        // The first pass, with no selection, only removes rewards that cannot be selected.
        FilterRewards();

        while (rewardList.Count < count)
        {
            if (rewardRarityType == RarityTypes.None)
            {
                if (temp_lockedPackRewardsList.Count > 0)
                {
                    Reward selectedReward = temp_lockedPackRewardsList[UnityEngine.Random.Range(0, temp_lockedPackRewardsList.Count)];
                    rewardList.Add(selectedReward);
                    temp_lockedPackRewardsList.Remove(selectedReward);
                    // continue skips the rarity draw below, so each locked pick uses exactly one
                    // loop turn.
                    continue;
                }
                else
                {
                    if (rewardList.Count > 0)
                        rewardList.Add(rewardList[0]);
                    else
                        rewardList.Add(null);
                }
            }

            Reward rewardItem = GetRandomReward(rewardRarityType);
            if (rewardItem == null)
            {
                // The missed rarity is removed so it cannot be drawn again, and the cumulative
                // list is rebuilt to match.
                temp_rewardRarityList.Remove(rewardRarityType);
                temp_packCumulativeProbabilityList = Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(temp_rewardRarityList);
                rewardRarityType = GetTemp_RandomRewardRarity();
            }
            else
            {
                temp_packRewardsList.Remove(rewardItem);
                temp_rewardRarityList = Singleton<RewardDataStore>.Instance.GetRewardsRarityTypesList(temp_packRewardsList);
                temp_packCumulativeProbabilityList = Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(temp_rewardRarityList);
                rewardList.Add(rewardItem);
                // The whole rewardList is passed, so later picks avoid conflicts with every reward
                // chosen so far.
                FilterRewards(rewardList);
                rewardRarityType = GetTemp_RandomRewardRarity();
            }

        }

        // When the roll passes, the last slot is overwritten, keeping the list length.
        if (Singleton<RewardDataStore>.Instance.CanAddPackReward())
            rewardList[rewardList.Count - 1] = Singleton<RewardDataStore>.Instance.GetPackReward();

        return rewardList;
    }

    private Reward GetRandomReward(RarityTypes rewardRarityType)
    {
        List<Reward> rarityRewardList = GetRewardListByRarity(rewardRarityType);

        if (rarityRewardList.Count == 0)
            return null;

        return rarityRewardList[UnityEngine.Random.Range(0, rarityRewardList.Count)];
    }

    private List<Reward> GetRewardListByRarity(RarityTypes rewardRarityType)
    {
        List<Reward> list = new List<Reward>();
        foreach (Reward item in temp_packRewardsList)
            if (item.rarity == rewardRarityType)
                list.Add(item);
        return list;
    }

    /// <summary>
    /// Keeps rewards that are selectable and conflict with no selected reward, then rebuilds the
    /// rarity and probability lists so they describe only what remains.
    /// </summary>
    private void FilterRewards(List<Reward> selectedRewards = null)
    {
        List<Reward> list = new List<Reward>();
        foreach (Reward item in temp_packRewardsList)
        {
            if (item.CanSelectReward())
            {
                bool isConflict = false;
                if (selectedRewards != null)
                {
                    foreach (Reward selectedReward in selectedRewards)
                    {
                        if (item.CanConflictReward(selectedReward))
                        {
                            isConflict = true;
                            break;
                        }
                    }
                }

                if (isConflict == false)
                    list.Add(item);
            }
        }
        temp_packRewardsList = new List<Reward>(list);
        temp_rewardRarityList = Singleton<RewardDataStore>.Instance.GetRewardsRarityTypesList(temp_packRewardsList);
        temp_packCumulativeProbabilityList = Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(temp_rewardRarityList);


    }

    public void SetUpPack()
    {
        packRewardsList = GetUnLockedRewardsList();
        lockedPackRewardsList = GetLockedRewardsList();

        rewardRarityList = Singleton<RewardDataStore>.Instance.GetRewardsRarityTypesList(packRewardsList);
        packCumulativeProbabilityList = Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(rewardRarityList);
    }

    private List<Reward> GetLockedRewardsList()
    {
        List<Reward> packList = new List<Reward>();
        foreach (Reward reward in rewardPack.packRewardsList)
            if (reward.IsRewardUnlocked() == false)
                packList.Add(reward);
        return packList;
    }

    private List<Reward> GetUnLockedRewardsList()
    {
        List<Reward> packList = new List<Reward>();
        foreach (Reward reward in rewardPack.packRewardsList)
            if (reward.IsRewardUnlocked())
                packList.Add(reward);
        return packList;
    }

    public RarityTypes GetRandomPackRarity()
    {
        int rarityIndex = GetRandomRewardRarityIndex(packCumulativeProbabilityList);
        return rewardRarityList[rarityIndex];
    }

    /// <summary>
    /// Returns None when no rarity is left; GetRandomRewardList takes that as the cue to switch to
    /// locked rewards.
    /// </summary>
    public RarityTypes GetTemp_RandomRewardRarity()
    {
        if (temp_rewardRarityList.Count == 0)
            return RarityTypes.None;

        int rarityIndex = GetRandomRewardRarityIndex(temp_packCumulativeProbabilityList);
        return temp_rewardRarityList[rarityIndex];
    }

    public int GetRandomRewardRarityIndex(List<float> packCumulativeProbabilityList)
    {
        return ProbabilitySystem.GetItemByProbabilityRarity(packCumulativeProbabilityList);
    }
}

public class RewardPackObjectController : RewardPackController
{
    [SerializeField] private SpriteRenderer packColor;
    [SerializeField] private SpriteRenderer packIcon;

    [Space]
    [SerializeField] private SpriteRenderer packColorMapIcon;
    [SerializeField] private SpriteRenderer packIconMapIcon;

    /// <summary>
    /// The color is set after the base call because packRarityType is only assigned there.
    /// </summary>
    public override void SetRewardPack(RewardPack rewardPack, RarityTypes rarityType = RarityTypes.None)
    {
        base.SetRewardPack(rewardPack, rarityType);
        packColorMapIcon.color = packColor.color = Singleton<RewardDataStore>.Instance.
            GetRarityColor(packRarityType);

        packIconMapIcon.sprite = packIcon.sprite = rewardPack.packSprite;
    }
}

public class RewardPackUIController : RewardPackController
{
    [SerializeField] private Image packColor;
    [SerializeField] private Image packIcon;

    public RectTransform layoutPos;
    private RectTransform rectTransform;

    public override void SetRewardPack(RewardPack rewardPack, RarityTypes rarityType = RarityTypes.None)
    {
        base.SetRewardPack(rewardPack, rarityType);

        packColor.color = Singleton<RewardDataStore>.Instance.
            GetRarityColor(packRarityType);

        packIcon.sprite = rewardPack.packSprite;
    }

    public override void SetRewardPack(RewardPackController rewardPackController)
    {
        base.SetRewardPack(rewardPackController);
        packColor.color = Singleton<RewardDataStore>.Instance.
            GetRarityColor(packRarityType);

        packIcon.sprite = rewardPack.packSprite;
    }

    /// <summary>
    /// Must run before RefreshUI, which tweens the rectTransform cached here.
    /// </summary>
    public void SetLayoutPos(RectTransform layoutPos)
    {
        this.layoutPos = layoutPos;
        rectTransform = GetComponent<RectTransform>();
        rectTransform.anchorMax = layoutPos.anchorMax;
        rectTransform.anchorMin = layoutPos.anchorMin;
        rectTransform.anchoredPosition = layoutPos.anchoredPosition;
    }

    public void RefreshUI()
    {
        // Running tweens are stopped first so the new move does not compete with an earlier one.
        TweenController.KillTweens(rectTransform);
        TweenController.LocalRectMove(rectTransform, layoutPos, TweenDuration.Super_Short, true, null);
    }

}
