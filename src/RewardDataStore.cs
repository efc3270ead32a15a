/*
 * Holds the shared reward configuration: scrap amounts, the chance of an extra pack reward, rarity
 * colors and chances, and the pool of reward packs. BuildRewardPacksList must run before
 * GetLevelUpRewardPack or GetRandomRewardPack. It fills the two rotation lists and resets their
 * cursors to -1. Those getters then walk a cursor around the list, skip packs that cannot be
 * selected, and fall back to cursedRewardPack when none qualify. The rarity dictionaries are built
 * lazily from rewardRarityList on the first lookup. RewardPack and RewardPackController call back
 * here to turn reward rarities into cumulative probability lists for weighted picks.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class RewardDataStore : Singleton<RewardDataStore>
{
    public static int MinToggableRewards = 5;
    [SerializeField] private float ScrapsPerRewardPack = 1.25f;
    [SerializeField][Range(0, 1)] private float ScrapsRecyclePercent = 0.5f;

    /// <summary>
    /// Compared against UnityEngine.Random.value in CanAddPackReward; at 0.05 roughly one roll in
    /// twenty passes.
    /// </summary>
    [SerializeField][Range(0, 1)] private float packRewardChance = 0.05f;
    /// <summary>
    /// Handed out by GetPackReward, which unlocks and toggles it first.
    /// </summary>
    [SerializeField] private Reward packReward;

    [Space]
    public List<Reward> rewardsUnlockedList;

    [Space]
    [SerializeField] private List<RewardRarity> rewardRarityList;

    [Space]
    [Header("Reward Buffs and Debuffs")]
    [SerializeField] private Color buffRewardColor;
    [SerializeField] private Color deBuffRewardColor;

    [Space]
    [Header("Rewards Packs")]
    [SerializeField] private RewardPack cursedRewardPack;
    [SerializeField] private List<RewardPack> allRewardPacksList;

    /// <summary>
    /// Rotation lists and cursors filled by BuildRewardPacksList. Each index holds the position
    /// handed out last. It starts at -1, so the first call returns element 0.
    /// </summary>
    private List<RewardPack> levelUpRewardPacksList;
    private int levelUpRewardPacksIndex;
    private List<RewardPack> gameRewardPacksList;
    private int gameRewardPacksIndex;

    [Space]
    [Header("Rarity Data")]
    Dictionary<RarityTypes, Color> RarityColorDict;
    Dictionary<RarityTypes, float> RarityChanceDict;

    public float GetScrapsPerRewardPack()
    {
        return ScrapsPerRewardPack;
    }

    public float GetScrapsRecyclePercent()
    {
        return ScrapsRecyclePercent;
    }

    public bool CanAddPackReward()
    {
        // The random roll is tested first, so because && short-circuits, CanAddCore is only asked
        // when the roll passes.
        return UnityEngine.Random.value < packRewardChance && SceneSingleton<PlayerCoresManager>.Instance.CanAddCore(1);
    }

    public Reward GetPackReward()
    {
        // Forces the pack reward into a usable state whatever the saved unlock or toggle state is,
        // so callers can drop it straight into a reward list.
        if (!packReward.IsRewardUnlocked())
            packReward.UnlockReward();

        if (!packReward.IsRewardToggled())
            packReward.ToggleReward();

        return packReward;
    }

    #region Pack Logic

    /// <summary>
    /// Builds frequency buckets: bucket i holds every spawnable pack whose frequency is above i.
    /// For example, pack A with frequency 3 and pack B with frequency 1 give buckets [A,B], [A],
    /// [A]. The bucket order and each bucket's contents go through Randomizer.Randomize and are
    /// then flattened, so A shows up three times in the rotation and B once.
    /// </summary>
    public void BuildRewardPacksList()
    {
        levelUpRewardPacksList = new List<RewardPack>();
        gameRewardPacksList = new List<RewardPack>();

        List<List<RewardPack>> levelUpRewardPackFreqList = new List<List<RewardPack>>();
        List<List<RewardPack>> gameRewardPackFreqList = new List<List<RewardPack>>();

        int maxLevelUpPackFreq = 0;
        int maxGamePackFreq = 0;

        // The first pass only finds the largest frequency, to size the bucket list. Only packs
        // with at least one unlocked reward count.
        foreach (RewardPack rewardPack in allRewardPacksList)
        {
            if (rewardPack.CanSpawnRewardPack())
            {
                if (rewardPack.packLevelUpFreq > maxLevelUpPackFreq)
                    maxLevelUpPackFreq = rewardPack.packLevelUpFreq;

                if (rewardPack.packGameFreq > maxGamePackFreq)
                    maxGamePackFreq = rewardPack.packGameFreq;
            }
        }

        for (int i = 0; i < maxLevelUpPackFreq; i++)
        {
            levelUpRewardPackFreqList.Add(new List<RewardPack>());
        }

        for (int i = 0; i < maxGamePackFreq; i++)
        {
            gameRewardPackFreqList.Add(new List<RewardPack>());
        }

        foreach (RewardPack rewardPack in allRewardPacksList)
        {
            if (rewardPack.CanSpawnRewardPack())
            {
                // A pack goes into buckets 0 through its frequency minus one; a frequency of 0
                // leaves it out of that rotation.
                for (int i = 0; i < rewardPack.packLevelUpFreq; i++)
                {
                    levelUpRewardPackFreqList[i].Add(rewardPack);
                }

                for (int i = 0; i < rewardPack.packGameFreq; i++)
                {
                    gameRewardPackFreqList[i].Add(rewardPack);
                }
            }
        }

        levelUpRewardPackFreqList = Randomizer.Randomize<List<RewardPack>>(levelUpRewardPackFreqList);
        gameRewardPackFreqList = Randomizer.Randomize<List<RewardPack>>(gameRewardPackFreqList);

        foreach (List<RewardPack> rewardPackFreqList in levelUpRewardPackFreqList)
            foreach (RewardPack rewardPack in Randomizer.Randomize<RewardPack>(rewardPackFreqList))
                levelUpRewardPacksList.Add(rewardPack);

        foreach (List<RewardPack> rewardPackFreqList in gameRewardPackFreqList)
            foreach (RewardPack rewardPack in Randomizer.Randomize<RewardPack>(rewardPackFreqList))
                gameRewardPacksList.Add(rewardPack);

        // The lists stay empty after these errors. The getters then return cursedRewardPack
        // because CanSelectedRewardPackFromList finds nothing.
        if (levelUpRewardPacksList.Count == 0)
            Debug.LogError("No Level Up Reward Packs is allowed to be loaded.");

        if (gameRewardPacksList.Count == 0)
            Debug.LogError("No Game Reward Packs is allowed to be loaded.");

        // Resetting to -1 makes the next getter call start again at the front of the new list.
        levelUpRewardPacksIndex = -1;
        gameRewardPacksIndex = -1;
    }

    public Color GetRewardPercentBuffColor(float percent)
    {
        // A percent of exactly 0 counts as a debuff here.
        if (percent > 0)
            return buffRewardColor;
        else
            return deBuffRewardColor;
    }

    public RewardPack GetLevelUpRewardPack()
    {
        // This check uses the same CanSelectRewardPack test as the loop below, so the loop has a
        // pack it can stop on.
        if (!CanSelectedRewardPackFromList(levelUpRewardPacksList))
            return cursedRewardPack;

        // The cursor wraps past the end. With [A,B,A], A unselectable and the cursor at -1, the
        // cursor steps over index 0 and returns B at 1. The next call skips 2, wraps to 0, skips
        // it, and returns B again.
        do
        {
            levelUpRewardPacksIndex++;
            if (levelUpRewardPacksIndex >= levelUpRewardPacksList.Count)
                levelUpRewardPacksIndex = 0;
        } while (!levelUpRewardPacksList[levelUpRewardPacksIndex].CanSelectRewardPack());

        return levelUpRewardPacksList[levelUpRewardPacksIndex];

    }

    /// <summary>
    /// The same rotation as GetLevelUpRewardPack, over the game list. It is reached through
    /// GetRandomRewardPack.
    /// </summary>
    private RewardPack GetGameRewardPack()
    {
        if (!CanSelectedRewardPackFromList(gameRewardPacksList))
            return cursedRewardPack;

        do
        {
            gameRewardPacksIndex++;
            if (gameRewardPacksIndex >= gameRewardPacksList.Count)
                gameRewardPacksIndex = 0;
        } while (!gameRewardPacksList[gameRewardPacksIndex].CanSelectRewardPack());

        return gameRewardPacksList[gameRewardPacksIndex];
    }

    /// <summary>
    /// With no rarity, this returns the next pack in the game rotation and advances the cursor.
    /// With a rarity, it picks uniformly among selectable packs holding a selectable, unlocked
    /// reward of that rarity. Duplicates in the rotation stay in, so a frequency-3 pack is three
    /// times as likely to be picked. The cursor only moves when no pack matches.
    /// </summary>
    public RewardPack GetRandomRewardPack(RarityTypes rarityTypes = RarityTypes.None)
    {
        if (rarityTypes == RarityTypes.None)
            return GetGameRewardPack();

        List<RewardPack> tempSelectedRewardPacksList = GetSelectedRewardPacksList(gameRewardPacksList);

        if (tempSelectedRewardPacksList.Count == 0)
            return cursedRewardPack;

        List<RewardPack> rarityFilterdPackList = GetRarityFilterdRewardPacksList(tempSelectedRewardPacksList, rarityTypes);

        if (rarityFilterdPackList.Count > 0)
        {
            return rarityFilterdPackList[Random.Range(0, rarityFilterdPackList.Count)];
        }
        return GetGameRewardPack();
    }

    /// <summary>
    /// Works on a caller-supplied list. When nothing matches the rarity, it falls back to any
    /// selectable pack rather than the rotation.
    /// </summary>
    public RewardPack GetRewardPack(List<RewardPack> rewardPacksList, RarityTypes rarityTypes = RarityTypes.None)
    {
        List<RewardPack> tempSelectedRewardPacksList = GetSelectedRewardPacksList(rewardPacksList);

        if (tempSelectedRewardPacksList.Count == 0)
            return cursedRewardPack;

        if (rarityTypes == RarityTypes.None)
        {
            return tempSelectedRewardPacksList[Random.Range(0, tempSelectedRewardPacksList.Count)];
        }

        List<RewardPack> rarityFilterdPackList = GetRarityFilterdRewardPacksList(tempSelectedRewardPacksList, rarityTypes);

        if (rarityFilterdPackList.Count > 0)
        {
            return rarityFilterdPackList[Random.Range(0, rarityFilterdPackList.Count)];
        }
        return tempSelectedRewardPacksList[Random.Range(0, tempSelectedRewardPacksList.Count)];
    }

    /// <summary>
    /// Keeps the input order and any duplicate entries.
    /// </summary>
    List<RewardPack> GetSelectedRewardPacksList(List<RewardPack> rewardPacksList)
    {
        List<RewardPack> selectRewardPacksList = new List<RewardPack>();
        foreach (RewardPack rewardPack in rewardPacksList)
            if (rewardPack.CanSelectRewardPack())
                selectRewardPacksList.Add(rewardPack);
        return selectRewardPacksList;
    }

    private bool CanSelectedRewardPackFromList(List<RewardPack> rewardPacksList)
    {
        foreach (RewardPack rewardPack in rewardPacksList)
            if (rewardPack.CanSelectRewardPack())
                return true;
        return false;
    }

    /// <summary>
    /// A pack qualifies only if one reward is at once selectable, unlocked and of the asked rarity.
    /// </summary>
    List<RewardPack> GetRarityFilterdRewardPacksList(List<RewardPack> rewardPacksList, RarityTypes rarityTypes)
    {
        List<RewardPack> rarityFilterdPacksList = new List<RewardPack>();
        foreach (RewardPack rewardPack in rewardPacksList)
        {
            if (rewardPack.ContainRewardRarity(rarityTypes))
                rarityFilterdPacksList.Add(rewardPack);
        }
        return rarityFilterdPacksList;
    }


    /// <summary>
    /// Returns a weighted list in which each pack is repeated packGameFreq times; a frequency-0
    /// pack is absent.
    /// </summary>
    private List<RewardPack> BuildPacksProbabiltyList(List<RewardPack> selectedRewardPacksList)
    {
        List<RewardPack> packsProbabilityList = new List<RewardPack>();
        foreach (RewardPack rewardPack in selectedRewardPacksList)
        {
            for (int i = 0; i < rewardPack.packGameFreq; i++)
                packsProbabilityList.Add(rewardPack);
        }
        return packsProbabilityList;
    }

    #endregion


    #region Rarity Chancing
    /// <summary>
    /// Chances are added in the same order as rewardsRarityList. An index returned by
    /// ProbabilitySystem.GetItemByProbabilityRarity on the result therefore points back into that
    /// rarity list.
    /// </summary>
    public List<float> GetPackRewardsCumulativeProbabilityList(List<RarityTypes> rewardsRarityList)
    {
        List<float> probabilityList = new List<float>();

        foreach (RarityTypes rewardRarity in rewardsRarityList)
        {
            probabilityList.Add(GetRarityChance(rewardRarity));
        }

        return ProbabilitySystem.MakeCumulativeByProbabilityRarity(probabilityList);
    }

    public Color GetRarityColor(RarityTypes rarity)
    {
        if (RarityColorDict == null)
            BuildRarityDict();

        // A rarity with no entry in rewardRarityList makes the dictionary indexer throw
        // KeyNotFoundException.
        return RarityColorDict[rarity];
    }

    public float GetRarityChance(RarityTypes rarity)
    {
        if (RarityChanceDict == null)
            BuildRarityDict();

        return RarityChanceDict[rarity];
    }

    public RarityTypes GetRandomRarityType()
    {
        if (RarityChanceDict == null)
            BuildRarityDict();

        // The key list is taken once, so the probability list and the returned index refer to the
        // same order.
        List<RarityTypes> rarityTypesList = RarityChanceDict.Keys.ToList();

        int randomIndex = ProbabilitySystem.GetItemByProbabilityRarity(Singleton<RewardDataStore>.Instance.GetPackRewardsCumulativeProbabilityList(rarityTypesList));

        return rarityTypesList[randomIndex];
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if rewardRarityList has two entries for the same
    /// rarity.
    /// </summary>
    private void BuildRarityDict()
    {
        RarityColorDict = new Dictionary<RarityTypes, Color>();
        RarityChanceDict = new Dictionary<RarityTypes, float>();
        foreach (RewardRarity rewardRarity in rewardRarityList)
        {
            RarityColorDict.Add(rewardRarity.rarity, rewardRarity.rarityColor);
            RarityChanceDict.Add(rewardRarity.rarity, rewardRarity.rarityChance);
        }
    }

    /// <summary>
    /// Each rarity appears once, in order of first appearance, and only if rewardRarityList has an
    /// entry for it. For example, rewards [Rare, Common, Rare] give [Rare, Common].
    /// </summary>
    public List<RarityTypes> GetRewardsRarityTypesList(List<Reward> list, bool onlyUnlocked = false)
    {
        if (onlyUnlocked)
            list = FillterUnlockedRewards(list);

        List<RarityTypes> rarityTypesList = new List<RarityTypes>();
        foreach (Reward rewardItem in list)
            foreach (RewardRarity rewardRarity in rewardRarityList)
                if (rewardRarity.rarity == rewardItem.rarity && !rarityTypesList.Contains(rewardItem.rarity))
                    rarityTypesList.Add(rewardRarity.rarity);

        return rarityTypesList;
    }

    private List<Reward> FillterUnlockedRewards(List<Reward> list)
    {
        List<Reward> unlockedRewardList = new List<Reward>();
        foreach (Reward rewardItem in list)
            if (rewardItem.IsRewardUnlocked())
                unlockedRewardList.Add(rewardItem);

        return unlockedRewardList;
    }


    /// <summary>
    /// Steps down to the highest lower rarity present in the list; Common stays Common when it is
    /// present. Legendery with [Common, Rare] gives Rare. Any other case, including None, falls
    /// through to a random entry of the list.
    /// </summary>
    public RarityTypes DownGradeRarityType(List<RarityTypes> rarityTypesList, RarityTypes rarityType)
    {
        if (rarityType == RarityTypes.Common && rarityTypesList.Contains(RarityTypes.Common))
            return RarityTypes.Common;
        else if (rarityType == RarityTypes.Rare && rarityTypesList.Contains(RarityTypes.Common))
            return RarityTypes.Common;
        else if (rarityType == RarityTypes.Epic)
        {
            if (rarityTypesList.Contains(RarityTypes.Rare))
                return RarityTypes.Rare;
            else if (rarityTypesList.Contains(RarityTypes.Common))
                return RarityTypes.Common;
        }
        else if (rarityType == RarityTypes.Legendery)
        {
            if (rarityTypesList.Contains(RarityTypes.Epic))
                return RarityTypes.Epic;
            else if (rarityTypesList.Contains(RarityTypes.Rare))
                return RarityTypes.Rare;
            else if (rarityTypesList.Contains(RarityTypes.Common))
                return RarityTypes.Common;
        }

        return rarityTypesList[Random.Range(0, rarityTypesList.Count)];
    }


    #endregion

    #region Rewards Testing
    /// <summary>
    /// Locks every Reward asset under the Resources folder "Scriptable Objects", then unlocks
    /// rewardsUnlockedList. Reversing the two loops would leave those starting rewards locked.
    /// </summary>
    public void LockRewards()
    {
        List<Reward> rewards = new List<Reward>();
        rewards.AddRange(Resources.LoadAll<Reward>("Scriptable Objects"));

        foreach (Reward reward in rewards)
            reward.LockReward();

        foreach (var item in rewardsUnlockedList)
        {
            item.UnlockReward();
        }
    }

    /// <summary>
    /// Unlocks every Reward asset in the same folder and saves right away.
    /// </summary>
    void UnLockRewards()
    {
        List<Reward> rewards = new List<Reward>();
        rewards.AddRange(Resources.LoadAll<Reward>("Scriptable Objects"));

        foreach (Reward reward in rewards)
            reward.UnlockReward();

        SaveSystem.SaveGame();
    }

    /// <summary>
    /// Always returns three rewards. With three or more testing rewards, they are the first three
    /// after randomizing, so all three are distinct; with fewer, they are independent picks that
    /// can repeat.
    /// </summary>
    public List<Reward> GetRanomTestingRewardsList()
    {
        List<Reward> rewards = new List<Reward>();

        // A copy is made so the randomizing works on a list this method owns.
        List<Reward> list = new List<Reward>(Singleton<TestingManager>.Instance.GetTestingRewardsList());
        list = Randomizer.Randomize<Reward>(list);

        if (list.Count >= 3)
        {
            rewards.Add(list[0]);
            rewards.Add(list[1]);
            rewards.Add(list[2]);
        }
        else
        {
            rewards.Add(list[Random.Range(0, list.Count)]);
            rewards.Add(list[Random.Range(0, list.Count)]);
            rewards.Add(list[Random.Range(0, list.Count)]);
        }

        return rewards;
    } 
    #endregion

    public static int PacksInventoryCount = 6;
}
