/*
 * Reward asset that adds one or more copies of a drone to the player's headquarters drones.
 * CanSelectReward first asks the player data store whether dronesCount more drones fit, then
 * applies the base unlock and toggle checks. SelectReward adds each copy through the drones
 * manager and refreshes the UI once after the loop. The title and pop-up text fill a localized
 * format string with the drone title, and they gain an xN prefix when more than one drone is
 * given.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Main Drone Reward", menuName = "ScriptableObjects/Rewards/New Main Drone Reward")]
public class MainCoreDroneReward : Reward
{
    [Space, Header("MainCoreDrone Reward Data")]
    public Drone drone;

    /// <summary>
    /// Number of copies added per selection; a value of 1 drops the count prefix from the title and
    /// pop-up text, while 3 puts "x3 " in front of them.
    /// </summary>
    public int dronesCount = 1;

    public override bool CanSelectReward()
    {
        return PlayerDataStore.Instance.CanAddHQDrones(dronesCount) && base.CanSelectReward();
    }

    public override int GetRewardLevel()
    {
        return PlayerDataStore.Instance.GetLevelUpRewardsCount(drone);
    }

    public override void SelectReward()
    {
        for (int i = 0; i < dronesCount; i++)
        {
            PlayerDronesManager.Instance.AddDrone(drone);
        }
        PlayerDronesManager.Instance.RefreshUI();
    }

    /// <summary>
    /// Two drone rewards conflict only when they grant the same drone asset; a reward of any other
    /// type never conflicts with this one.
    /// </summary>
    public override bool CanConflictReward(Reward reward)
    {
        if(!(reward is MainCoreDroneReward))
        {
            return false;
        }

        return ((MainCoreDroneReward)reward).drone == drone;
    }

    public override string GetRewardTitle()
    {
        string localizationTitle = LocalizationSystem.Instance.GetIDString("Part_HQ");

        if(dronesCount == 1)
        {
            return string.Format(localizationTitle, drone.GetDroneTitle());
        }

        return "x" + dronesCount.ToString() + " " + string.Format(localizationTitle, drone.GetDroneTitle());
    }

    public override Sprite GetRewardSprite()
    {
        return drone.droneSprite;
    }

    public override void AddRewardPopUpText()
    {
        string localizationText = LocalizationSystem.Instance.GetIDString("PopUpText_HQDrones");
        localizationText = string.Format(localizationText, drone.GetDroneTitle());

        if (dronesCount == 1)
        {
            PopUpTextManager.Instance.AddPopUpText(localizationText
            , 0);
        }
        else
        {
            PopUpTextManager.Instance.AddPopUpText("x" + dronesCount.ToString() + " " + localizationText
            , 0);
        }

    }
}
