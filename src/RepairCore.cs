/*
 * Turret core holding a repair rate per second. GetRepairAmount converts it through
 * UnityEngineSystem.GetTickAmount with an optional percent modifier.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Repair Core", menuName = "ScriptableObjects/New Core/Repair Core")]
public class RepairCore : TurretCore
{
    public float repairAmountPerSec             = 0f;

    #region Getters
    public float GetRepairAmount(float percent = 0f)
    {
        return UnityEngineSystem.GetTickAmount(repairAmountPerSec, percent);
    }
    #endregion
}
