/*
 * Tracks reward packs from pickup to opening. Packs arrive either from a level-up event or by
 * collecting a scattered pack in the world. Both paths go through AddRewardPackToUI, which queues
 * a controller here and a matching entry in RewardSystemUIManager, so the two queues are dequeued
 * in step. In building mode, Update opens the front pack whenever no reward panel is shown and
 * PlayerBuildingManager allows it, sending three drawn rewards to the UI. Scattered packs sit in
 * rewardPacksList until GetPickable hands one out as the target chosen by the radar configuration.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class RewardSystemManager : SceneSingleton<RewardSystemManager> , IPickable
{
    /// <summary>
    /// Packs join this list only when their scatter tween completes, so a pack still flying cannot
    /// be picked.
    /// </summary>
    List<Transform> rewardPacksList = new List<Transform>();
    /// <summary>
    /// When false, GetPickable returns null, so no pack can be picked up.
    /// </summary>
    private bool isCollecting = true;

    private RewardSystemUIManager rewardSystemUIManager;
    private InputManager inputManager;

    [SerializeField] RadarConfiguration radarConfiguration;

    Queue<RewardPackController> avilableRewardPacks = new Queue<RewardPackController>();
    public int GetAvilableRewardsCount ()
    {
        return avilableRewardPacks.Count;
    }
    /// <summary>
    /// Set only during the radar lookup, so a call that arrives during it gets null instead of the
    /// same pack.
    /// </summary>
    private bool isGettingPickable = false;

    void Start()
    {
        rewardSystemUIManager = FindObjectOfType<RewardSystemUIManager>();
        avilableRewardPacks = new Queue<RewardPackController>();

        SceneSingleton<InGameEconomySystem>.Instance.OnLevelUp += OnLevelUp;

        inputManager = SceneSingleton<InputManager>.Instance;
    }

    private void Update()
    {
        // Opens at most one pack per frame, and only in building mode. IsRewardAvilable guards the
        // Dequeue in ActivateNextRewardPack against an empty queue.
        if (SceneSingleton<GameManager>.Instance.IsBuildingMode() && IsRewardAvilable() && CanShowNextReward())
        {
            ActivateNextRewardPack();
        }

    }

    private bool CanShowNextReward()
    {
        return SceneSingleton<PlayerBuildingManager>.Instance.CanShowNextReward() && !rewardSystemUIManager.IsPanelShown();
    }

    public void OnLevelUp()
    {
        // A level-up always grants the level-up pack with no rarity, which goes straight to the
        // queue without a world pickup.
        RewardPack rewardPack = Singleton<RewardDataStore>.Instance.GetLevelUpRewardPack();
        RewardPackController rewardPackController = new RewardPackController();
        rewardPackController.SetRewardPack(rewardPack, RarityTypes.None);
        AddRewardPackToUI(rewardPackController);
    }

    /// <summary>
    /// Building mode may end only once the panel is closed and no packs are waiting.
    /// </summary>
    public bool CanEndBuildMode()
    {
        if (IsRewardShown())
            return false;

        if (IsRewardAvilable())
            return false;

        return true;
    }


    public bool IsRewardAvilable()
    {
        return GetAvilableRewardsCount() > 0;
    }

    public bool IsRewardShown()
    {
        return rewardSystemUIManager.IsPanelShown();

    }

    public void SpawnRewardPack(Vector2 pos , RewardPack rewardPack , RarityTypes packRarity = RarityTypes.None)
    {
        // A pack that cannot spawn is replaced by the level-up pack before its rarity is chosen.
        if (!rewardPack.CanSpawnRewardPack())
        {
            rewardPack = Singleton<RewardDataStore>.Instance.GetLevelUpRewardPack();
        }

        // RarityTypes.None asks the pack for a random rarity. Any other rarity is passed through
        // the pack's availability check, and its result is used instead.
        if (packRarity == RarityTypes.None)
        {
            packRarity = rewardPack.GetRandomRarityType();
        }
        else
        {
            packRarity = rewardPack.CheckRarityTypeAvilablity(packRarity);
        }

        Transform rewardPackTransform = MasterPool.Get(PrefabTypes.Object_RewardPack).transform;
        rewardPackTransform.GetComponent<RewardPackController>().SetRewardPack(rewardPack , packRarity);
        // The pack becomes pickable only after the scatter tween finishes at its landing spot.
        TweenController.ScatterItem(pos, rewardPackTransform, (Transform pack) =>
        {
            rewardPacksList.Add(pack);
        });
        



    }

    public void SetCollectingState(bool isCollecting)
    {
        this.isCollecting = isCollecting;
    }

    public Transform GetPickable(Vector2 pos, float range)
    {
        if (!isCollecting) return null;

        if (isGettingPickable) return null;
        isGettingPickable = true;

        // The chosen pack leaves the list before being returned, so two pickers cannot take the
        // same pack.
        Transform targetPack = radarConfiguration.GetTarget(rewardPacksList, pos, range);
        rewardPacksList.Remove(targetPack);

        isGettingPickable = false;
        return targetPack;
    }

    public void ReturnPickable(Transform pickable)
    {
        // Scale is restored to 1 before the pack goes back into the list and the pool.
        ObjectSystem.ReScale(pickable, 1f);
        rewardPacksList.Add(pickable);
        MasterPool.ReturnToPoolTransform(pickable.gameObject, PrefabTypes.Object_RewardPack, true);
    }

    /// <summary>
    /// A copy of the pack and rarity is queued, as the object goes back to the pool and a later
    /// spawn sets them anew.
    /// </summary>
    public void CollectPickable(Transform pickable)
    {
        RewardPackController rewardPackController = new RewardPackController();
        rewardPackController.SetRewardPack(pickable.GetComponent<RewardPackController>());
        AddRewardPackToUI(rewardPackController);
        // The pack is not added back to rewardPacksList, so the pooled object can only be picked
        // again after a new spawn.
        MasterPool.ReturnToPoolTransform(pickable.gameObject, PrefabTypes.Object_RewardPack, false);
    }

    public void AddRewardPackToUI(RewardPackController rewardPackController)
    {
        SceneSingleton<TutorialMenuController>.Instance.ShowBuildTutorial();
        // This queue and the UI queue both gain one entry here, and ActivateNextRewardPack takes
        // one from each, keeping controller and UI entry paired.
        avilableRewardPacks.Enqueue(rewardPackController);
        rewardSystemUIManager.AddRewardPack(rewardPackController);

        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.RewardPack_PickUp, Vector2.zero);

        // A full queue forces building mode, so packs get opened before more pile up.
        if (IsQueueFull())
            SceneSingleton<InputManager>.Instance.ActivateBuildMode();
    }

    public void ActivateNextRewardPack()
    {
        // The achievement call is skipped when no GameAchievementsManager instance exists.
        Singleton<GameAchievementsManager>.Instance?.Add_PacksOpened(1);
        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.PacksOpened, -1);
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal, 0);
        RewardPackController rewardPackController = avilableRewardPacks.Dequeue();
        // A pack that can no longer be selected is swapped for a fresh level-up pack with no
        // rarity before rewards are drawn.
        if (!rewardPackController.GetRewardPack().CanSelectRewardPack())
        {
            RewardPack rewardPack = Singleton<RewardDataStore>.Instance.GetLevelUpRewardPack();
            rewardPackController = new RewardPackController();
            rewardPackController.SetRewardPack(rewardPack, RarityTypes.None);
        }

        // Three rewards are drawn, the count SetUpRewardsUI expects at minimum.
        rewardSystemUIManager.ActivateNextRewardPack(rewardPackController.GetRandomRewardList(3));
    }

    private bool IsQueueFull()
    {
        if (avilableRewardPacks.Count >= RewardDataStore.PacksInventoryCount)
            return true;
        return false;
    }

    public void RecyclePack()
    {
        rewardSystemUIManager.HideUI();

        // Scraps are the current pack cost times the recycle percent, at least 1 and rounded. A
        // cost of 2 at 0.3 gives 0.6, which is raised to 1.
        float scrapsCount = SceneSingleton<InGameEconomySystem>.Instance.GetCurrentPackCost() * Singleton<RewardDataStore>.Instance.GetScrapsRecyclePercent();
        if (scrapsCount < 1) scrapsCount = 1;

        GameObject scrapPack = MasterPool.Get(PrefabTypes.Object_ScrapPack);
        RewardScrapPackController rewardScrapsPackController = scrapPack.GetComponent<RewardScrapPackController>();

        rewardScrapsPackController.StartRewardPack(Mathf.RoundToInt(scrapsCount));



    }
}
