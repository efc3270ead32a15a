/*
 * Draws the waiting reward packs and the reward choice panels for RewardSystemManager. Each added
 * pack gets a pooled layout placeholder and a pooled pack icon that is queued in the same order as
 * the manager's queue. Opening a pack dequeues its icon, frees its placeholder and moves the icon
 * to the current-reward slot, then lays out the reward panels. HideUI closes the panels again, and
 * isPanelShown tells the manager when a pack may be opened.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardSystemUIManager : MonoBehaviour
{
    [SerializeField] Transform rewardPacksUIPanelParent;
    [SerializeField] RectTransform CurrentRewardLayoutPos;

    [Space]
    [Header("Texts")]
    bool isSpaceActive = false;
    [SerializeField] TextMeshProUGUI ProcessText;
    [SerializeField] TextMeshProUGUI rewardsCount;


    [SerializeField] private List<RewardUIPanelController> rewardUIPanelControllersList = new List<RewardUIPanelController>();
    RewardPackUIController currentRewardPackUI;
    /// <summary>
    /// Holds icons in the same order as RewardSystemManager's queue, so each dequeue here matches
    /// the pack the manager opened.
    /// </summary>
    Queue<RewardPackUIController> avilableRewardPacks;

    RewardSystemManager rewardSystemManager;

    [SerializeField] Button recycleButton;

    private void Awake()
    {
        // Found in Awake because UpdateRewardsCountText, called just below, reads the manager's
        // count.
        rewardSystemManager = FindObjectOfType<RewardSystemManager>();
        avilableRewardPacks = new Queue<RewardPackUIController>();


        // The recycle button starts at zero scale and appears only with a reward choice.
        ObjectSystem.ReScale(recycleButton.gameObject, 0f);
        UpdateRewardsCountText();
    }

    void Start()
    {
        string processString = Singleton<LocalizationSystem>.Instance.GetIDString("InGame_Open");
        // Fills the localized open prompt with the key bound to the Build input, shown in bold.
        ProcessText.text = string.Format(processString, " <b> " + Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.Build).ToString() + " </b>");
    }

    public void SetUpRewardsUI(List<Reward> rewardsList)
    {

        UpdateRewardsCountText();
        // Both checks only log: the loop below still runs over every reward.
        if (rewardsList.Count > rewardUIPanelControllersList.Count)
        {
            Debug.LogError(rewardsList.Count + " Rewards count is far greater than the Reward Panels");
        }

        if(rewardsList.Count < 3)
        {
            Debug.LogError(rewardsList.Count + " Rewards count is less than 3");
        }

        // Each panel is switched on, filled and scaled from 0 to 1. Earlier tweens are killed
        // first so a hide tween still running cannot fight the new one.
        for (int i = 0; i < rewardsList.Count; i++)
        {
            rewardUIPanelControllersList[i].gameObject.SetActive(true);
            rewardUIPanelControllersList[i].SetPanelReward(rewardsList[i]);
            TweenController.KillTweens(rewardUIPanelControllersList[i].transform);
            TweenController.ScaleV3(rewardUIPanelControllersList[i].transform, 0f, 1f, TweenDuration.Very_Short, true);
        }

        recycleButton.interactable = true;
        TweenController.KillTweens(recycleButton.transform);
        TweenController.ScaleV3(recycleButton.transform, 0f, 1f, TweenDuration.Very_Short, true);

    }

    public void AddRewardPack(RewardPackController rewardPackController)
    {
        UpdateRewardsCountText();
        UpdatePressSpaceText(true);

        GameObject rewardUILayoutPos = MasterPool.Get(PrefabTypes.UI_RewardPackLayoutPos);
        // The placeholder reserves a slot in the panel's layout, and the icon is positioned
        // against it.
        rewardUILayoutPos.transform.parent = rewardPacksUIPanelParent;
        ObjectSystem.ReScale(rewardUILayoutPos, 1f);

        GameObject rewardPackUI = MasterPool.Get(PrefabTypes.UI_RewardPack);
        RewardPackUIController rewardPackUIController = rewardPackUI.GetComponent<RewardPackUIController>();
        rewardPackUIController.SetRewardPack(rewardPackController);
        rewardPackUI.transform.parent = rewardPacksUIPanelParent;
        ObjectSystem.ReScale(rewardPackUI, 1f);

        // Rebuilding at once gives the placeholder its final position before SetLayoutPos reads it
        // in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)rewardPacksUIPanelParent);

        rewardPackUIController.SetLayoutPos(rewardUILayoutPos.GetComponent<RectTransform>());

        // The icon's child scales from 0 to 1.5, then settles back to 1.
        TweenController.ScaleV3(rewardPackUI.transform.GetChild(0), 0, 1.5f, TweenDuration.Super_Short, true, () =>
        {
            TweenController.ScaleV3(rewardPackUI.transform.GetChild(0), 1.5f, 1, TweenDuration.Very_Short, true);
        });

        avilableRewardPacks.Enqueue(rewardPackUIController);

    }

    public void ActivateNextRewardPack(List<Reward> rewardsList)
    {
        UpdatePressSpaceText(false);

        currentRewardPackUI = avilableRewardPacks.Dequeue();
        // Set before the tweens run, so the manager's Update opens no second pack while this one
        // animates.
        isPanelShown = true;
        MasterPool.ReturnToPoolTransform(currentRewardPackUI.layoutPos.gameObject, PrefabTypes.UI_RewardPackLayoutPos, false);
        // After the opened pack's placeholder is returned, the layout is rebuilt and the remaining
        // icons refresh toward their new slots.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)rewardPacksUIPanelParent);

        foreach (RewardPackUIController rewardPackUI in avilableRewardPacks)
        {
            rewardPackUI.RefreshUI();
        }

        // The icon moves to the current-reward slot and shrinks to 0, and only then are the reward
        // panels shown.
        TweenController.LocalRectMove((RectTransform)currentRewardPackUI.transform, CurrentRewardLayoutPos, TweenDuration.Super_Short, true , () =>
        {
            TweenController.ScaleV3(currentRewardPackUI.transform.GetChild(0), 1f, 0, TweenDuration.Super_Short, true, () =>
            {
                SetUpRewardsUI(rewardsList);
            });
        });

    }

    public void HideUI()
    {
        UpdateRewardsCountText();
        // Returns the icon of the pack opened last, so ActivateNextRewardPack must have run first.
        MasterPool.ReturnToPoolTransform(currentRewardPackUI.gameObject, PrefabTypes.UI_RewardPack, false);

        foreach (RewardUIPanelController rewardUIPanelController in rewardUIPanelControllersList)
        {
            rewardUIPanelController.DisableButton();
            TweenController.KillTweens(rewardUIPanelController.transform);
            // Each panel is deactivated only after its shrink tween ends. Its button and
            // EventTrigger are turned off at once so no second pick can happen meanwhile.
            TweenController.ScaleV3(rewardUIPanelController.transform, 1f, 0f, TweenDuration.Super_Short, true , ()=> 
            {
                rewardUIPanelController.gameObject.SetActive(false);
            });
        }

        recycleButton.interactable = false;
        TweenController.KillTweens(recycleButton.transform);
        TweenController.ScaleV3(recycleButton.transform, 1f, 0f, TweenDuration.Super_Short, true);

        isPanelShown = false;
    }

    bool isPanelShown = false;
    public bool IsPanelShown()
    {
        return isPanelShown;
    }

    void UpdateRewardsCountText()
    {
        // Reads the manager's queue, so the count shows packs still waiting, without the one on
        // display.
        rewardsCount.text = rewardSystemManager.GetAvilableRewardsCount().ToString();
        TweenController.KillTweens(rewardsCount.transform);
        TweenController.PunchScale(rewardsCount.transform, 0.2f, TweenDuration.Very_Short,true);
    }

    /// <summary>
    /// Scales the open prompt in for true and out for false. A repeated state returns early, so the
    /// running tween is not restarted.
    /// </summary>
    void UpdatePressSpaceText(bool state)
    {
        if(state == isSpaceActive)
        {
            return;
        }

        if (state)
        {
            TweenController.KillTweens(ProcessText.transform);
            TweenController.ScaleV3(ProcessText.transform, 0f, 1f, TweenDuration.Short, true);
            isSpaceActive = true;
        }
        else
        {
            TweenController.KillTweens(ProcessText.transform);
            TweenController.ScaleV3(ProcessText.transform, 1f, 0f, TweenDuration.Very_Short, true);
            isSpaceActive = false;
        }
    }


}
