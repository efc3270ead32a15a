/*
 * One reward slot in a node. SetUI binds it to a node and a reward and draws the icon, optional
 * overlay, rarity-coloured back and lock; a click asks that node to showcase the reward. The node
 * controls its highlight, arrow and lock through the other public methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTreeReward : MonoBehaviour
{
    private UpgradeTreeNode upgradeTreeNode;
    private Reward reward;

    [SerializeField]
    private Image rewardBackImage;
    [SerializeField]
    private Image rewardSprite;
    [SerializeField]
    private Image rewardOverlay;


    [SerializeField]
    private GameObject rewardLock;

    [SerializeField]
    private GameObject rewardShowcaseObject;

    [SerializeField]
    private GameObject rewardArrowObject;

    public void SetUI(UpgradeTreeNode upgradeTreeNode, Reward reward)
    {
        this.upgradeTreeNode = upgradeTreeNode;
        this.reward = reward;

        rewardSprite.sprite = reward.GetRewardSprite();
        rewardOverlay.sprite = reward.GetRewardOverlaySprite();
        // The overlay object is shown only when the reward provides an overlay sprite.
        rewardOverlay.gameObject.SetActive(rewardOverlay.sprite != null);
        rewardBackImage.color = Singleton<RewardDataStore>.Instance.GetRarityColor(reward.rarity);

        rewardLock.SetActive(!reward.IsRewardUnlocked());
    }


    public void ShowShowcase(bool flag)
    {
        // Returns early when nothing changes, so the scale-in plays only when the highlight turns
        // on.
        if (rewardShowcaseObject.activeSelf == flag)
            return;

        rewardShowcaseObject.SetActive(flag);
        if (flag)
        {
            TweenController.ScaleV3(rewardShowcaseObject.transform, 0f, 1f, TweenDuration.Super_Short);
        }
    }

    public void HideLock()
    {
        rewardLock.SetActive(false);
    }

    public void RefreshLock()
    {
        // Only a visible lock gets the punch effect.
        if (rewardLock.activeSelf)
            TweenController.PunchScale(rewardLock.transform, 0.25f, TweenDuration.Short);
    }

    public void HideArrow()
    {
        rewardArrowObject.SetActive(false);
    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            upgradeTreeNode.ShowCaseReward(reward);
        }
    }
}
