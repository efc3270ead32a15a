/*
 * Defines RewardRarity, one entry of RewardDataStore's rarity table, and the RewardPack asset: a
 * sprite, separate game and level-up frequencies, and a reward list. RewardPack answers three
 * differing availability questions about its rewards. It also picks or adjusts rarities by asking
 * RewardDataStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class RewardRarity
{
    public RarityTypes rarity;
    public Color rarityColor;
    public float rarityChance;
}

[CreateAssetMenu(fileName = "New RewardPack", menuName = "ScriptableObjects/Rewards/New RewardPack")]
public class RewardPack : ScriptableObject
{
    public Sprite packSprite;
    public int packGameFreq;
    public int packLevelUpFreq;

    [Space]
    public List<Reward> packRewardsList;

    /// <summary>
    /// Weighted pick among the rarities of this pack's unlocked rewards only.
    /// </summary>
    public RarityTypes GetRandomRarityType()
    {
        List<RarityTypes> rewardRarityList = Singleton<RewardDataStore>.Instance.
            GetRewardsRarityTypesList(packRewardsList, true);

        int rarityIndex = ProbabilitySystem.GetItemByProbabilityRarity(Singleton<RewardDataStore>.Instance.
            GetPackRewardsCumulativeProbabilityList(rewardRarityList));

        return rewardRarityList[rarityIndex];
    }

    /// <summary>
    /// Returns the asked rarity if an unlocked reward has it; otherwise DownGradeRarityType chooses
    /// a lower rarity.
    /// </summary>
    public RarityTypes CheckRarityTypeAvilablity(RarityTypes rarityType)
    {
        List<RarityTypes> rewardRarityList = Singleton<RewardDataStore>.Instance.
            GetRewardsRarityTypesList(packRewardsList, true);

        if (rewardRarityList.Contains(rarityType))
            return rarityType;

        return Singleton<RewardDataStore>.Instance.DownGradeRarityType(rewardRarityList, rarityType);
    }


    /// <summary>
    /// Spawning needs only an unlocked reward, while CanSelectRewardPack asks CanSelectReward
    /// instead.
    /// </summary>
    public bool CanSpawnRewardPack()
    {
        foreach (Reward reward in packRewardsList)
            if (reward.IsRewardUnlocked())
                return true;

        return false;
    }

    public bool CanSelectRewardPack()
    {
        foreach (Reward reward in packRewardsList)
            if (reward.CanSelectReward())
                return true;

        return false;
    }

    public bool ContainRewardRarity(RarityTypes rarityType)
    {
        foreach (Reward reward in packRewardsList)
            if (reward.CanSelectReward() && reward.IsRewardUnlocked() &&
                reward.rarity == rarityType)
                return true;

        return false;
    }

}
