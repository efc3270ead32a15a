/*
 * Reward asset that grants ship blocks built from one Core. Selecting it spawns coresCount pieces
 * through PlayerBuildingManager and sets the hand cursor with that count. It can be chosen only
 * while PlayerCoresManager can take that many more cores.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Block Reward", menuName = "ScriptableObjects/Rewards/New Block Reward")]
public class BlockReward : Reward
{
    [Space]
    [Header("Block Reward Data")]
    public Core blockCore;
    public int coresCount = 1;
    public override int GetRewardLevel()
    {
        // Uses the Core overload of GetLevelUpRewardsCount, so the star level follows the
        // level-ups recorded for blockCore.
        return Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(blockCore);

    }

    public override void SelectReward()
    {
        for (int i = 0; i < coresCount; i++)
        {
            SceneSingleton<PlayerBuildingManager>.Instance.SpawnShipPiece(blockCore);
        }

        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, coresCount);

    }

    public override bool CanSelectReward()
    {
        return SceneSingleton<PlayerCoresManager>.Instance.CanAddCore(coresCount) && base.CanSelectReward();
    }

    public override bool CanConflictReward(Reward reward)
    {
        if (!(reward is BlockReward))
            return false;

        return ((BlockReward)reward).blockCore == blockCore;
    }

    public override string GetRewardTitle()
    {
        // A count of 3 gives "x3 " plus the core title, while a count of 1 gives the bare title.
        if (coresCount == 1)
            return blockCore.GetCoreTitle();

        return "x"+coresCount+" "+ blockCore.GetCoreTitle();
    }

    public override Sprite GetRewardSprite()
    {
        return blockCore.GetCoreSprite();
    }
    /// <summary>
    /// Block rewards add no pop-up text.
    /// </summary>
    public override void AddRewardPopUpText()
    {
    }
}
