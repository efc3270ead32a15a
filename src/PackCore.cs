/*
 * Core asset for a reward pack. It spawns a turret object as its art and has no build, stun,
 * enable or preview behavior. When destroyed it drops scraps, activates the ACH_BOX achievement
 * and spawns a random number of level-up reward packs at its position.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Pack Core", menuName = "ScriptableObjects/New Core/Pack Core")]
public class PackCore : Core
{
    public Turret coreTurret                    = null;

    public int minPacksCount                    = 2;
    public int maxPacksCount                    = 4;
    
    #region Core Functions
    public override void SpawnCoreObject(CoreController coreController)
    {
        // A pack without a turret simply spawns nothing.
        if (coreTurret == null)
        {
            return;
        }

        coreController.SetCoreObject(Instantiate(coreTurret.turretObject, coreController.transform));
    }

    public override void PreviewCore(CoreController coreController, bool showPreview = false)
    {
        return;
    }

    public override void BuildCore(CoreController coreController)
    {

    }

    public override void DisableCoreArt(CoreController coreController)
    {

    }

    public override void StunCore(CoreController coreController, bool isStunned)
    {

    }

    public override void DisableCore(CoreController coreController)
    {

    }

    public override void ActivateCore(CoreController coreController)
    {

    }

    public override void DestroyCore(CoreController coreController)
    {
        base.DestroyCore(coreController);

        Singleton<GameAchievementsManager>.Instance?.ActivateAchievement("ACH_BOX");

        // The int overload of Random.Range excludes its maximum, so the +1 makes maxPacksCount
        // reachable: with 2 and 4 the roll is 2, 3 or 4.
        int rewardPacksCount = Random.Range(minPacksCount, maxPacksCount + 1);
        for(int i = 0; i < rewardPacksCount; i++)
        {
            // A pack is drawn on each iteration, so the spawned packs may differ.
            RewardPack levelUpRewardPack = Singleton<RewardDataStore>.Instance.GetLevelUpRewardPack();
            new RewardPackController().SetRewardPack(levelUpRewardPack, RarityTypes.None);

            SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(coreController.transform.position, levelUpRewardPack, RarityTypes.None);
        }
    }

    public override Sprite GetCoreSprite()
    {
        return coreTurret.turretSprite;
    }
    #endregion
}
