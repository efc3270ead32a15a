/*
 * Shows a reward's stats in the upgrade tree panel. RewardStats holds serialized values from 0 to
 * 5 plus a LevelUp flag and maps a StatTypes value to a number. The controller passes each row its
 * matching number, scaling the panel in when stats appear and out when a reward has none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RewardStats
{
    [Range(0, 5)]
    public int HullDamage;
    [Range(0, 5)]
    public int ShieldDamage;
    [Range(0, 5)]
    public int Range;
    [Range(0, 5)]
    public int RateOfFire;
    [Range(0, 5)]
    public int PartsCount;
    [Range(0, 5)]
    public int DronesCount;
    public bool LevelUp;

    /// <summary>
    /// LevelUp maps to 1 or 0, and unknown types give 0, which hides the row.
    /// </summary>
    public int GetStatTypes(StatTypes statType)
    {
        switch (statType)
        {
            case StatTypes.HullDamage:
                return HullDamage;

            case StatTypes.ShieldDamage:
                return ShieldDamage;

            case StatTypes.Range:
                return Range;

            case StatTypes.RateOfFire:
                return RateOfFire;

            case StatTypes.PartsCount:
                return PartsCount;

            case StatTypes.DronesCount:
                return DronesCount;

            case StatTypes.LevelUp:
                return LevelUp ? 1 : 0;

            default:
                return 0;
        }
    }

    /// <summary>
    /// True only when every number is zero and LevelUp is false.
    /// </summary>
    public bool IsEmpty()
    {
        if (HullDamage != 0)
            return false;
        if (ShieldDamage != 0)
            return false;
        if (Range != 0)
            return false;
        if (RateOfFire != 0)
            return false;
        if (PartsCount != 0)
            return false;
        if (DronesCount != 0)
            return false;
        if (LevelUp)
            return false;
        return true;
    }
}

public class UpgradeTreeStatsController : MonoBehaviour
{
    [SerializeField]
    private List<UpgradeTreeStat> upgradeTreeStatsList;

    public void SetUpRewardsStats(RewardStats rewardStats)
    {
        if (rewardStats.IsEmpty())
        {
            // isDisabling keeps a second empty reward from restarting the hide tween while one is
            // running; the tween's callback deactivates the panel when it ends.
            if (gameObject.activeSelf && !isDisabling)
            {
                isDisabling = true;
                TweenController.KillTweens(transform);
                TweenController.ScaleV3(transform, 1, 0, TweenDuration.Very_Short, true, delegate {gameObject.SetActive(false); });
            }
            return;
        }


        foreach (UpgradeTreeStat upgradeTreeStat in upgradeTreeStatsList)
        {
            int statValue = rewardStats.GetStatTypes(upgradeTreeStat.GetStatType());
            upgradeTreeStat.SetStat(statValue);
        }
        // Scales in when hidden or partway through hiding, and clears isDisabling so a later empty
        // reward can hide the panel again.
        if (!gameObject.activeSelf || isDisabling)
        {
            isDisabling = false;
            TweenController.KillTweens(transform);
            TweenController.ScaleV3(transform, 0f, 1f, TweenDuration.Very_Short);
        }
        gameObject.SetActive(true);
        // Rows were just shown or hidden, so the layout is rebuilt now rather than on a later
        // frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }


    private bool isDisabling;
}
