/*
 * Adds a per-second repair amount to the drone asset. GetDroneRepairAmount converts it with
 * GetTickAmount and an optional percent bonus.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Engineer Drone", menuName = "ScriptableObjects/Drones/New Engineer Drone")]
public class EngineerDrone : Drone
{
    #region Variable
    [Header("Engineer Drone Variables")]
    public float droneRepairAmountPerSec;
    #endregion

    #region Data Store
    public float GetDroneRepairAmount(float percent = 0)
    {
        return UnityEngineSystem.GetTickAmount(droneRepairAmountPerSec, percent);
    }
    #endregion
}
