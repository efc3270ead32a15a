/*
 * Shows one reward choice: title, sprites, rarity color, lock and level stars. It wires the select
 * button so a click turns off hover events, closes the panel through RewardSystemUIManager and
 * then activates the reward. Pointer handlers switch the cursor and highlight the matching cores
 * for block rewards.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardUIPanelController : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector or through SetPanel, and used by the select button to close the panel.
    /// </summary>
    [SerializeField] RewardSystemUIManager rewardSystemUIManager;

    [SerializeField] TextMeshProUGUI rewardTitle;

    [Space]
    [SerializeField] Image rewardButtonImage;
    [SerializeField] Button rewardSelectButton;
    [SerializeField] GameObject rewardLock;
    [SerializeField] List<GameObject> starsList;

    [Space]
    [Header("Single Reward")]
    [SerializeField] Image rewardSprite;
    [SerializeField] Image rewardOverlay;

    [Space]
    [Header("Multi Reward")]
    [SerializeField] Image rewardSprite1;
    [SerializeField] Image rewardOverlay1;

    [SerializeField] Image rewardSprite2;
    [SerializeField] Image rewardOverlay2;

    Reward reward;


    public void SetPanel(RewardSystemUIManager rewardSystemUIManager)
    {
        this.rewardSystemUIManager = rewardSystemUIManager;
    }

    /// <summary>
    /// Hides every sprite, overlay, star and the lock and clears title and color, so nothing from
    /// the previous reward remains.
    /// </summary>
    void ResetPanel()
    {
        rewardSprite1.gameObject.SetActive(false);
        rewardSprite2.gameObject.SetActive(false);
        rewardOverlay1.gameObject.SetActive(false);
        rewardOverlay2.gameObject.SetActive(false);
        rewardOverlay.gameObject.SetActive(false);
        rewardSprite.gameObject.SetActive(false);

        for (int i = 0; i < starsList.Count; i++)
        {
            starsList[i].SetActive(false);
        }

        rewardButtonImage.color = Color.white;
        rewardTitle.text = "";
        rewardLock.SetActive(false);
    }

    public void SetPanelReward(Reward reward)
    {
        ResetPanel();

        // A null reward leaves the cleared panel unselectable, and the reward field keeps its
        // previous value.
        if (reward == null)
        {
            SetNullPanel();
            return;
        }

        this.reward = reward;
        GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;

        rewardTitle.text = reward.GetRewardTitle();

        // Cursed rewards fill the two paired sprite and overlay slots. All other rewards fill the
        // single slot.
        if(reward is CrusedReward)
        {
            rewardSprite1.gameObject.SetActive(true);
            rewardSprite2.gameObject.SetActive(true);
            rewardOverlay1.gameObject.SetActive(true);
            rewardOverlay2.gameObject.SetActive(true);

            CrusedReward crusedReward = (CrusedReward)reward;
            rewardSprite1.sprite = crusedReward.GetBuffRewardSprite();
            rewardOverlay1.sprite = crusedReward.GetBuffRewardOverlaySprite();
            // An overlay stays visible only when it has a sprite.
            rewardOverlay1.gameObject.SetActive(rewardOverlay1.sprite != null);


            rewardSprite2.sprite = crusedReward.GetDebuffRewardSprite();
            rewardOverlay2.sprite = crusedReward.GetDebuffRewardOverlaySprite();
            rewardOverlay2.gameObject.SetActive(rewardOverlay2.sprite != null);
        }
        else
        {

            rewardOverlay.gameObject.SetActive(true);
            rewardSprite.gameObject.SetActive(true);

            rewardSprite.sprite = reward.GetRewardSprite();
            rewardOverlay.sprite = reward.GetRewardOverlaySprite();
            rewardOverlay.gameObject.SetActive(rewardOverlay.sprite != null);
        }


        rewardButtonImage.color = Singleton<RewardDataStore>.Instance.GetRarityColor(reward.rarity);
        // Old listeners are removed first because the panel is reused. The three listeners then
        // run in the order added: hover off, panel hidden, reward activated.
        rewardSelectButton.onClick.RemoveAllListeners();
        rewardSelectButton.onClick.AddListener(() =>
        {
            GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        });
        rewardSelectButton.onClick.AddListener(() =>
        {
            rewardSystemUIManager.HideUI();
        });
        rewardSelectButton.onClick.AddListener(() =>
        {
            reward.ActivateReward();
        });
        // A locked reward shows its lock, and its button cannot be pressed.
        rewardSelectButton.interactable = reward.IsRewardUnlocked();

        rewardLock.SetActive(!reward.IsRewardUnlocked());
        
        // Stars light up to the reward level, capped at the number of stars. Level 5 with 3 stars
        // lights all 3.
        for (int i = 0; i < reward.GetRewardLevel(); i++)
        {
            if (i < starsList.Count)
                starsList[i].SetActive(true);
        }


    }

    /// <summary>
    /// Leaves the panel unselectable and deaf to pointer events.
    /// </summary>
    public void SetNullPanel()
    {
        rewardSelectButton.interactable = false;
        GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;

    }

    public void DisableButton()
    {
        rewardSelectButton.interactable = false;
        GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
    }

    public void PointerEnter()
    {
        // The hand cursor and core highlight appear only for an unlocked reward whose button can
        // still be pressed.
        if(reward.IsRewardUnlocked() && rewardSelectButton.interactable)
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, 0);
            if(reward is BlockReward)
            {
                BlockReward blockReward = (BlockReward)reward;
                SceneSingleton<PlayerCoresManager>.Instance.HighLightCores(blockReward.blockCore);
            }
        }
    }

    public void PointerExit()
    {
        // Only an interactable panel resets the cursor and clears highlights, matching the
        // condition under which PointerEnter could have set them.
        if (rewardSelectButton.interactable)
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal, 0);
            if (reward is BlockReward)
            {
                SceneSingleton<PlayerCoresManager>.Instance.DisableHighLightCores();
            }

        }
    }
}
