/*
 * Keeps a demo flag that is off until StartDemo is called. It reports whether a reward or mission
 * is in the serialized lists allowed for the demo.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles all demo-build-limitations
/// </summary>
public class DemoBuildManager : Singleton<DemoBuildManager>
{
    [SerializeField] private List<Reward> avilableDemoRewardsList;
    [SerializeField] private List<Mission> avilableDemoMissionsList;
    private bool isDemoEnabled = false;
    public void StartDemo()
    {
        isDemoEnabled = true;
    }
    public bool IsDemoEnabled()
    {
        return isDemoEnabled;
    }
    public bool IsRewardAvilable(Reward reward)
    {
        // Membership is a plain List.Contains check, so a reward missing from the list counts as
        // unavailable.
        return avilableDemoRewardsList.Contains(reward);
    }
    public bool IsMissionAvilable(Mission mission)
    {
        return avilableDemoMissionsList.Contains(mission);
    }
}
