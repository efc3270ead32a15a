/*
 * Base asset for every selectable reward. ActivateReward adds the reward's heat when it is
 * positive, calls the subclass's SelectReward and then AddRewardPopUpText, and finally plays the
 * level-up sound. Unlock and toggle state live in the save system under the asset name, so
 * renaming an asset detaches it from its saved state. CanSelectReward needs both unlocked and
 * toggled, and being unlocked also needs the demo check to pass.
 */
using UnityEngine;
using UnityEngine.Video;

public abstract class Reward : ScriptableObject
{
    public string rewardDesc;
    public RewardStats rewardStats;

    [Space]
    public VideoClip rewardVideoClip;

    [Space]
    public RarityTypes rarity;
    public Sprite rewardOverlaySprite;

    [Space, Header("Upgrade Tree Values")]
    public int rewardOverrideCost = -1;

    [Space, Header("In Game Values")]
    [SerializeField]
    private int rewardHeat = 0;


    public abstract void SelectReward();
    public abstract string GetRewardTitle();
    public abstract Sprite GetRewardSprite();
    public abstract void AddRewardPopUpText();

    public Sprite GetRewardOverlaySprite()
    {
        return rewardOverlaySprite;
    }
    
    public void ActivateReward()
    {
        // Zero or negative heat is skipped, so only positive values change the game heat.
        if(rewardHeat > 0)
        {
            GameHeatManager.Instance.ChangeHeat(rewardHeat);
        }

        SelectReward();
        AddRewardPopUpText();
        AudioManager.Instance.PlaySFX(AudioClipTypes.RewardPack_LevelUp, new Vector2());
    }

    public virtual bool CanSelectReward()
    {
        return IsRewardUnlocked() && IsRewardToggled();
    }

    public virtual bool CanConflictReward(Reward reward)
    {
        return false;
    }

    public virtual int GetRewardLevel()
    {
        return 0;
    }



    public void UnlockReward()
    {
        SaveSystem.UnlockReward(name);
    }

    public void LockReward()
    {
        SaveSystem.LockReward(name);
    }

    public bool IsRewardUnlocked()
    {
        return SaveSystem.IsRewardUnlocked(name) && CheckRewardDemo();
    }



    public void UnToggleReward()
    {
        SaveSystem.UnToggleReward(name);
    }

    public void ToggleReward()
    {
        SaveSystem.ToggleReward(name);
    }

    public bool IsRewardToggled()
    {
        return SaveSystem.IsRewardToggled(name);
    }



    /// <summary>
    /// Returns true when no demo manager exists or the demo is off; during a demo the reward must
    /// also be listed as available.
    /// </summary>
    protected bool CheckRewardDemo()
    {
        if(DemoBuildManager.Instance != null && DemoBuildManager.Instance.IsDemoEnabled())
        {
            if(!DemoBuildManager.Instance.IsRewardAvilable(this))
            {
                return false;
            }
        }

        return true;
    }
}
