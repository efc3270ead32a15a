/*
 * Drives one node of an upgrade tree: an ordered list of rewards bought one after another with
 * meta points. Start fills the reward slots and lock icons and shows the main reward.
 * ShowCaseReward, called from here and from reward slots, sets nodeCurrentReward and redraws the
 * title, description, stats, video, main slot, highlight and unlock button from it. A click on an
 * inactive node activates it through UpgradeTreeManager, which plays the video and scales the
 * panel in, and DeactivateNode reverses this. Each meta point change rebuilds the slots and
 * updates the button, and ButtonPressed unlocks the current reward, deducts its price and notifies
 * the manager.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTreeNode : MonoBehaviour
{
    /// <summary>
    /// Passed to UpgradeTreeDataStore.GetRewardPrice, together with rarity and list index, for any
    /// reward without an override cost.
    /// </summary>
    [SerializeField]
    private float nodeBaseValue;

    /// <summary>
    /// Found in Start rather than serialized, so ActivateNode, DeactivateNode, OnMouseOver and
    /// ButtonPressed depend on Start having run.
    /// </summary>
    [Space]
    private UpgradeTreeManager upgradeTreeManager;

    /// <summary>
    /// Optional; when set and nothing in this node is unlocked yet, the button stays disabled until
    /// that node's first reward is unlocked.
    /// </summary>
    [SerializeField]
    private UpgradeTreeNode previousUpgradeTreeNode;

    /// <summary>
    /// nodeCurrentReward is the reward in the detail panel that price, button state, highlight and
    /// ButtonPressed act on; it must be in nodeRewardsList because its index is looked up.
    /// </summary>
    [Space]
    [Header("Rewards")]
    private Reward nodeCurrentReward;
    private Reward nodeMainReward;
    /// <summary>
    /// Large slot that mirrors the showcased reward; its highlight is on only when every reward in
    /// the node is unlocked.
    /// </summary>
    [SerializeField]
    private UpgradeTreeReward upgradeTreeMainReward;
    /// <summary>
    /// Index 0 is the main reward, and list order sets both unlock order and the price index; this
    /// list must not be longer than upgradeTreeRewardsList.
    /// </summary>
    [Space]
    [SerializeField]
    private List<Reward> nodeRewardsList;
    /// <summary>
    /// UI slots matched to nodeRewardsList by index; slots past the reward count are not touched.
    /// </summary>
    [SerializeField]
    private List<UpgradeTreeReward> upgradeTreeRewardsList;

    /// <summary>
    /// Lock icons are turned on from the front of this list, one for each locked reward, so it
    /// needs at least that many entries.
    /// </summary>
    [Space]
    [SerializeField]
    private List<GameObject> LocksList;


    [Space]
    [Header("Contents")]
    [SerializeField]
    private GameObject activeNodeContent;
    [SerializeField]
    private GameObject deactiveNodeContent;

    /// <summary>
    /// activateCollider is enabled only while the node can be clicked to activate: off while active
    /// and while hidden.
    /// </summary>
    [Space]
    [Header("Collideres")]
    [SerializeField]
    private Collider2D activateCollider;
    [SerializeField]
    private CanvasGroup canvasGroup;

    [Space]
    [Header("Video")]
    [SerializeField]
    private PanelVideoPlayer panelVideoPlayer;

    [Space]
    [Header("Node UI")]
    [SerializeField]
    private TextMeshProUGUI nodeTitle;
    [SerializeField]
    private TextMeshProUGUI nodeDesc;
    [SerializeField]
    private UpgradeTreeStatsController upgradeTreeStatsController;

    [Space]
    [SerializeField]
    private Button unlockButton;
    [SerializeField]
    private TextMeshProUGUI unlockButtonText;

    [Space]
    [SerializeField]
    private GameObject unlockButtonPricePanel;
    [SerializeField]
    private TextMeshProUGUI unlockPriceText;

    [Space]
    [SerializeField]
    private GameObject unlockActiveButtonPricePanel;
    [SerializeField]
    private TextMeshProUGUI unlockActivePriceText;

    [SerializeField]
    private GameObject backButton;
    /// <summary>
    /// Copy of the button's interactable state at the end of SetUpButton; the demo branch returns
    /// earlier and leaves it as it was.
    /// </summary>
    private bool canBeUnlocked;
    private int lockIndex;
    /// <summary>
    /// True between ActivateNode and DeactivateNode; clicks activate only when false, and
    /// OnMetaChange refreshes the panel only when true.
    /// </summary>
    private bool isActive;

    public List<Reward> GetNodeRewardsList()
    {
        return nodeRewardsList;
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so the handler is attached once for each enabled period.
        Singleton<MetaEconomySystem>.Instance.OnMetaChange += OnMetaChange;
    }

    private void OnDisable()
    {
        Singleton<MetaEconomySystem>.Instance.OnMetaChange -= OnMetaChange;
    }

    private void Start()
    {
        nodeMainReward = nodeRewardsList[0];
        upgradeTreeManager = FindObjectOfType<UpgradeTreeManager>();

        activateCollider.enabled = true;
        activeNodeContent.SetActive(false);
        // Slots must be filled before any reward is showcased, because ShowShowcase indexes them.
        SetUpNodeRewards();
        ShowCaseNextReward();
        // Replaces the reward chosen just before, so an inactive node shows its main reward;
        // activation shows the next reward again.
        ShowCaseReward(nodeRewardsList[0]);
    }

    private void ShowCaseNextReward()
    {
        // Once all rewards are unlocked, GetNextReward would return null, so the main reward is
        // shown instead.
        if (IsNodeFullyUnlocked())
        {
            ShowCaseReward(nodeRewardsList[0]);
        }
        else
        {
            ShowCaseReward(GetNextReward());
        }
    }

    private void SetUpNodeRewards()
    {

        if (nodeRewardsList.Count > upgradeTreeRewardsList.Count)
            Debug.LogError("Rewards counts in Node is greater than the UI places it only should be 5 rewards");


        // All locks are cleared and recounted on each pass; for example, with rewards 2 and 4
        // locked, lock icons 0 and 1 are shown.
        foreach (GameObject lockObj in LocksList)
        {
            lockObj.SetActive(false);
        }
        lockIndex = 0;

        for (int i = 0; i < nodeRewardsList.Count; i++)
        {
            upgradeTreeRewardsList[i].gameObject.SetActive(true);

            upgradeTreeRewardsList[i].SetUI(this, nodeRewardsList[i]);

            if (!nodeRewardsList[i].IsRewardUnlocked())
            {
                LocksList[lockIndex].SetActive(true);
                lockIndex++;
            }
            // The last slot in use points to nothing after it, so its arrow is hidden.
            if (i == nodeRewardsList.Count - 1)
            {
                upgradeTreeRewardsList[i].HideArrow();
            }

        }

    }
    public void ShowCaseReward(Reward reward)
    {
        // Set first because SetUpButton, ShowShowcase and the price lookups all read it.
        nodeCurrentReward = reward;

        nodeTitle.text = reward.GetRewardTitle();
        nodeDesc.text = Singleton<LocalizationSystem>.Instance.GetIDString(reward.rewardDesc);

        upgradeTreeStatsController.SetUpRewardsStats(reward.rewardStats);

        // A reward without a clip leaves the previous video in place.
        if (reward.rewardVideoClip != null)
            panelVideoPlayer.SetVideo(reward.rewardVideoClip);

        upgradeTreeMainReward.SetUI(this, reward);


        SetUpButton();
        ShowShowcase();


        upgradeTreeMainReward.ShowShowcase(IsNodeFullyUnlocked());

    }
    private void ShowShowcase()
    {
        foreach (UpgradeTreeReward upgradeTreeReward in upgradeTreeRewardsList)
        {
            upgradeTreeReward.ShowShowcase(false);
        }
        // Highlights the slot at the reward's position in nodeRewardsList.
        upgradeTreeRewardsList[nodeRewardsList.IndexOf(nodeCurrentReward)].ShowShowcase(true);
    }

    private void SetUpButton()
    {
        // In a demo build, rewards the demo manager does not allow are blocked whatever the
        // progress.
        if (Singleton<DemoBuildManager>.Instance != null &&
            Singleton<DemoBuildManager>.Instance.IsDemoEnabled() &&
            !Singleton<DemoBuildManager>.Instance.IsRewardAvilable(nodeCurrentReward))
        {


            unlockButton.interactable = false;
            unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_Demo");
            SetButtonPrice(false);

            unlockActiveButtonPricePanel.SetActive(false);
            return;
        }

        // This check applies only to a node with nothing unlocked; once any reward here is owned,
        // the previous node is no longer checked.
        if (previousUpgradeTreeNode != null && IsNodeFullyLocked() && !previousUpgradeTreeNode.IsMainNodeUnlocked())
        {
            unlockButton.interactable = false;
            unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_UnlockPrevious");
            SetButtonPrice(true);
        }
        else if (IsNodeFullyUnlocked())
        {
            unlockButton.interactable = false;
            unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_AllUnlocked");
            unlockActiveButtonPricePanel.SetActive(false);
            SetButtonPrice(false);
        }
        else if (!nodeCurrentReward.IsRewardUnlocked())
        {
            // Needs every earlier reward unlocked and enough points; showcasing reward 2 while
            // reward 1 is locked disables the button and shows the unlock-previous label.
            unlockButton.interactable = CanUnlockReward() && Singleton<MetaEconomySystem>.Instance.CanSpendMetaPoints(GetCurrentRewardPrice());

            if (CanUnlockReward())
            {
                unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_Unlock");
            }
            else
            {
                unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_UnlockPrevious");
            }

            SetButtonPrice(true);

        }
        else
        {
            unlockButton.interactable = false;
            unlockButtonText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Lab_Unlocked");

            SetButtonPrice(false);
        }
        canBeUnlocked = unlockButton.interactable;
    }

    /// <summary>
    /// Toggles only the normal price panel; the active price panel gets its text here but is only
    /// hidden by the demo and all-unlocked branches.
    /// </summary>
    private void SetButtonPrice(bool flag)
    {
        unlockButtonPricePanel.SetActive(flag);
        if (flag)
        {
            unlockPriceText.text = GetCurrentRewardPrice().ToString();
            unlockActivePriceText.text = GetCurrentRewardPrice().ToString();
        }
    }

    /// <summary>
    /// Walks back from the reward before the current one, so index 0 always passes.
    /// </summary>
    private bool CanUnlockReward()
    {
        for (int i = nodeRewardsList.IndexOf(nodeCurrentReward) - 1; i >= 0; i--)
        {
            if (!nodeRewardsList[i].IsRewardUnlocked())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the first locked reward in list order, or null when every reward is unlocked.
    /// </summary>
    private Reward GetNextReward()
    {
        foreach (Reward reward in nodeRewardsList)
        {
            if (!reward.IsRewardUnlocked())
                return reward;
        }
        return null;
    }

    public void OnMetaChange(int points)
    {
        SetUpNodeRewards();
        nodeCurrentReward = GetNextReward();
        if (nodeCurrentReward != null)
        {
            // Uses the point total passed in and canBeUnlocked from the last SetUpButton; when
            // active, ShowCaseReward then recomputes the whole button.
            unlockButton.interactable = points >= GetCurrentRewardPrice() && canBeUnlocked;

            if (isActive)
            {
                ShowCaseReward(nodeCurrentReward);
            }
        }
        else
        {
            // With everything unlocked, the main reward is shown even while inactive.
            ShowCaseReward(nodeRewardsList[0]);
        }
    }

    public void ButtonPressed()
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.UI_ClickTree);

        // Kept in a local because nodeCurrentReward is reassigned whenever OnMetaChange runs.
        Reward unlockedReward = nodeCurrentReward;
        nodeCurrentReward.UnlockReward();
        // The price is looked up from nodeCurrentReward at this point, after the unlock.
        Singleton<MetaEconomySystem>.Instance.ModifyMetaPoints(-GetCurrentRewardPrice());

        if (Singleton<AnalyticsManager>.Instance != null)
        {
            Singleton<AnalyticsManager>.Instance.CallLabNodeUnlockedEvent(unlockedReward.name);
        }
        upgradeTreeManager.TreeNodeUnlocked();
    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The manager can refuse activation, for example while another node is open.
            if (!isActive && upgradeTreeManager.CanAvctivateNode())
            {
                ActivateNode();
            }
        }
    }

    public void ActivateNode()
    {
        isActive = true;

        activateCollider.enabled = false;
        activeNodeContent.SetActive(true);
        deactiveNodeContent.SetActive(false);
        upgradeTreeManager.ActivateNode(this);

        panelVideoPlayer.PlayVideo();

        // Disabled while active and enabled again in DeactivateNode.
        GetComponent<ObjectTriggersController>().enabled = false;

        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal);

        // ReScale runs on every panel element now, and the 0-to-1 scale tweens start 0.25 seconds
        // later.
        ResetTweenNode();

        TweenController.DelayedCall(0.25f, delegate
        {
            TweenNode();
        });

        ShowCaseNextReward();
    }

    public void DeactivateNode()
    {

        isActive = false;
        activateCollider.enabled = true;
        activeNodeContent.SetActive(false);
        deactiveNodeContent.SetActive(true);

        panelVideoPlayer.StopVideo();

        // Returns to the main reward, as in Start.
        ShowCaseReward(nodeRewardsList[0]);


        GetComponent<ObjectTriggersController>().enabled = true;

        // Once reward 0 is unlocked, the main slot's lock is hidden.
        if (IsMainNodeUnlocked())
        {
            upgradeTreeMainReward.HideLock();
        }


        upgradeTreeManager.DeactivateNode();
    }

    private void ResetTweenNode()
    {
        foreach (UpgradeTreeReward upgradeTreeReward in upgradeTreeRewardsList)
        {
            ObjectSystem.ReScale(upgradeTreeReward.gameObject);
        }
        ObjectSystem.ReScale(panelVideoPlayer.gameObject);
        ObjectSystem.ReScale(nodeTitle.gameObject);
        ObjectSystem.ReScale(upgradeTreeStatsController.gameObject);
        ObjectSystem.ReScale(nodeDesc.transform.parent.gameObject);
        ObjectSystem.ReScale(unlockButton.gameObject);
        ObjectSystem.ReScale(unlockButtonPricePanel.gameObject);
        ObjectSystem.ReScale(backButton.gameObject);
    }

    /// <summary>
    /// KillTweens is called on each element before its new 0-to-1 scale, and the set of elements
    /// matches ResetTweenNode.
    /// </summary>
    private void TweenNode()
    {
        foreach (UpgradeTreeReward upgradeTreeReward in upgradeTreeRewardsList)
        {
            TweenController.KillTweens(upgradeTreeReward.transform);
            TweenController.Scale(upgradeTreeReward.transform, 0f, 1f, TweenDuration.Very_Short);
        }
        TweenController.KillTweens(panelVideoPlayer.transform);
        TweenController.Scale(panelVideoPlayer.transform, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(nodeTitle.transform);
        TweenController.Scale(nodeTitle.transform, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(upgradeTreeStatsController.transform);
        TweenController.Scale(upgradeTreeStatsController.transform, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(nodeDesc.transform.parent);
        TweenController.Scale(nodeDesc.transform.parent, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(unlockButton.transform);
        TweenController.Scale(unlockButton.transform, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(unlockButtonPricePanel.transform);
        TweenController.Scale(unlockButtonPricePanel.transform, 0f, 1f, TweenDuration.Very_Short);

        TweenController.KillTweens(backButton.transform);
        TweenController.Scale(backButton.transform, 0f, 1f, TweenDuration.Very_Short);
    }

    public bool IsMainNodeUnlocked()
    {
        return nodeRewardsList[0].IsRewardUnlocked();
    }

    public bool IsNodeFullyUnlocked()
    {
        // Checks every reward without stopping early; an empty list counts as fully unlocked.
        bool allUnlocked = true;

        foreach (Reward reward in nodeRewardsList)
            allUnlocked &= reward.IsRewardUnlocked();

        return allUnlocked;
    }

    public bool IsNodeFullyLocked()
    {
        // Not the opposite of IsNodeFullyUnlocked: a partly unlocked node is neither.
        bool allLocked = true;

        foreach (Reward reward in nodeRewardsList)
            allLocked &= !reward.IsRewardUnlocked();

        return allLocked;
    }

    public void HideNode()
    {
        canvasGroup.gameObject.SetActive(false);
        activateCollider.enabled = false;
    }

    public void ShowNode()
    {
        canvasGroup.gameObject.SetActive(true);
        // Deactivating and reactivating makes OnDisable and OnEnable run, which detaches and
        // reattaches the meta change handler.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        upgradeTreeMainReward.RefreshLock();

        activateCollider.enabled = true;
    }

    /// <summary>
    /// Same check as IsMainNodeUnlocked.
    /// </summary>
    public bool IsFirstNodeUnlocked()
    {
        return nodeRewardsList[0].IsRewardUnlocked();
    }

    #region Rewards
    private int GetCurrentRewardPrice()
    {
        // -1 means no override; otherwise the data store prices the reward from rarity,
        // nodeBaseValue and list index.
        if (nodeCurrentReward.rewardOverrideCost != -1)
        {
            return nodeCurrentReward.rewardOverrideCost;
        }
        return Singleton<UpgradeTreeDataStore>.Instance.GetRewardPrice(nodeCurrentReward.rarity, nodeBaseValue, nodeRewardsList.IndexOf(nodeCurrentReward));
    }

    /// <summary>
    /// Applies the same pricing rule as GetCurrentRewardPrice to every reward, whether locked or
    /// not.
    /// </summary>
    public int GetTotalNodePrice()
    {
        int price = 0;

        foreach (Reward reward in nodeRewardsList)
        {
            if (reward.rewardOverrideCost != -1)
            {
                price += reward.rewardOverrideCost;
            }
            else
            {
                price += Singleton<UpgradeTreeDataStore>.Instance.GetRewardPrice(reward.rarity, nodeBaseValue, nodeRewardsList.IndexOf(reward));
            }
        }

        return price;
    }

    /// <summary>
    /// True when no locked reward has that rarity, which includes a node with no reward of that
    /// rarity.
    /// </summary>
    public bool IsRarityUnlocked(RarityTypes rarityType)
    {
        foreach (Reward reward in nodeRewardsList)
        {
            if (!reward.IsRewardUnlocked() && reward.rarity == rarityType)
                return false;
        }
        return true;
    }
    #endregion
}
