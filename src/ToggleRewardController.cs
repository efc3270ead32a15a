/*
 * Drives one reward button in the toggle research screen for a group of rewards, taking its look
 * and state from the first reward in the list. isToggled is a local UI choice: ToggleReward flips
 * it only when toggle research is unlocked. The saved state changes only through ToggleAllRewards
 * or UnToggleAllRewards, which apply it to every reward in the group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleRewardController : MonoBehaviour
{
    /// <summary>
    /// Must hold at least one reward; the entry at index 0 supplies the sprite, rarity, unlock
    /// state and toggled state.
    /// </summary>
    public List<Reward> rewardsList;

    [SerializeField] private Image rewardRarity;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private Image rewardOverlay;

    [SerializeField] private GameObject rewardLock;

    [SerializeField] private CanvasGroup canvasGroup;

    [SerializeField] private Button rewardButton;

    private bool isToggled = false;

    private void Awake()
    {
        SetReward();
    }

    public void SetReward()
    {
        rewardRarity.color = RewardDataStore.Instance.GetRarityColor(rewardsList[0].rarity);
        rewardIcon.sprite = rewardsList[0].GetRewardSprite();
        rewardOverlay.sprite = rewardsList[0].GetRewardOverlaySprite();
        rewardOverlay.gameObject.SetActive(rewardOverlay.sprite != null);

        isToggled = rewardsList[0].IsRewardToggled();

        RefreshReward();
    }

    public void RefreshReward()
    {
        if (rewardsList[0].IsRewardUnlocked())
        {
            rewardLock.SetActive(false);

            // An unlocked reward shows full opacity when toggled and 0.6 when not; a locked one is
            // dimmed to 0.25 and cannot be clicked.
            canvasGroup.alpha = isToggled ? 1 : 0.6f;
            rewardButton.interactable = true;
        }
        else
        {
            rewardButton.interactable = false;
            rewardLock.SetActive(true);

            canvasGroup.alpha = 0.25f;
        }
    }

    public void ToggleReward()
    {
        if(!ToggleResearchUIManager.Instance.isToggleResearchesUnlocked())
        {
            return;
        }

        isToggled = !isToggled;

        ToggleResearchUIManager.Instance.RefreshRewards();
    }

    public void ToggleReward(bool flag)
    {
        isToggled = flag;
    }

    public bool IsToggled()
    {
        // A locked reward never reports as toggled, whatever the local flag says.
        return isToggled && rewardsList[0].IsRewardUnlocked();
    }

    public bool IsTogglable()
    {
        return rewardsList[0].IsRewardUnlocked();
    }

    public void ToggleAllRewards()
    {
        foreach (Reward reward in rewardsList)
        {
            reward.ToggleReward();
        }
    }

    public void UnToggleAllRewards()
    {
        foreach (Reward reward in rewardsList)
        {
            reward.UnToggleReward();
        }
    }
}
