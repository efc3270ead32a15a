/*
 * Runs a repair drone. It finds a target through the central radar and flies to it. Once within
 * action range, StartDroneAction freezes its movement. Each tick, PlayDroneAction then pins the
 * drone onto the target and repairs it through IRepairable while CanRepair holds. The end of the
 * spark line cycles through SparksPositionsList at lineDelayTimer intervals and plays a sound each
 * time. When repair is no longer possible, the drone heads home. iRepairable is set in
 * SetDroneTarget and is used by Repair and StopDroneAction.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class EngineerDroneController : DroneController
{
    #region Editor Variable
    [SerializeField] private LineRenderer SparksParticles;
    [SerializeField] private List<Vector2> SparksPositionsList;
    [SerializeField] private float lineDelayTimer = 0.15f;
    #endregion

    #region Interface
    private IRepairable iRepairable;
    #endregion

    #region Float
    private float droneRepairAmount;
    #endregion

    #region Classes
    private EngineerDrone engineerDrone;
    #endregion

    #region Bool
    private bool isRepairing = false;
    #endregion

    #region Other
    private float lineDelay;
    private int index = 0;
    #endregion

    #region Sets
    public override void SetDrone(Transform dockPoint,
                                  Drone drone,
                                  ChipsContainer droneChipsContainer,
                                  DetectionType droneTargetDetectionType)
    {
        // The detection type is replaced before the base call, so the base class stores and uses
        // the converted value.
        droneTargetDetectionType = Singleton<DetectionDataStore>.Instance.GetVSDetectionType(droneTargetDetectionType);
        base.SetDrone(dockPoint, drone, droneChipsContainer, droneTargetDetectionType);

        engineerDrone = (EngineerDrone)drone;
        // The base amount with a zero percent bonus. RefreshDrone later applies the level-up
        // efficiency.
        droneRepairAmount = engineerDrone.GetDroneRepairAmount(0);

        // The sparks stay hidden until a repair starts.
        SparksParticles.gameObject.SetActive(false);
    }
    #endregion

    #region Virtual
    public override Transform RefreshTarget()
    {
        return playerCenterRadar.GetTarget(droneTransform, droneRadarConfiguration, droneTargetDetectionType, null, droneRange);
    }

    public override void SetDroneTarget(Transform targetTransform)
    {
        base.SetDroneTarget(targetTransform);

        if (moveTargetTransform != null)
        {
            iRepairable = moveTargetTransform.GetComponent<IRepairable>();
            // Marks the target as being repaired. StopDroneAction clears this mark.
            iRepairable.SetRepairStatue(true);
        }
        else
        {
            GetBackToTurret();
        }
    }

    public override void RefreshDrone(ChipsContainer droneChipsContainer)
    {
        base.RefreshDrone(droneChipsContainer);

        DroneLevelUpReward droneLevelUpReward = PlayerDataStore.Instance.GetLevelUpReward(drone);

        if (droneLevelUpReward != null)
        {
            float levelUpRewardsCount = PlayerDataStore.Instance.GetLevelUpRewardsCount(droneLevelUpReward);
            float droneEfficiencyPercent = droneLevelUpReward.efficiencyPercent * levelUpRewardsCount;

            droneRepairAmount = engineerDrone.GetDroneRepairAmount(droneEfficiencyPercent);
        }
    }
    #endregion

    #region Actions
    public override void StartDroneAction()
    {
        if (isRepairing)
            return;

        SparksParticles.gameObject.SetActive(true);

        isRepairing = true;
        // Stops MoveDrone while repairing. PlayDroneAction places the drone directly on the target
        // instead.
        SetDroneMovement(false);

        TweenController.KillTweens(droneTransform);
        // Killing the tweens and then rescaling leaves the drone at full droneSize even if the
        // launch grow tween was still running.
        ObjectSystem.ReScale(droneTransform, droneSize);
    }

    public override void StopDroneAction()
    {
        // The guard is needed because the base class calls StopDroneAction on every tick while the
        // drone is out of range.
        if (isRepairing == false)
            return;

        SparksParticles.gameObject.SetActive(false);

        TweenController.KillTweens(droneTransform);
        ObjectSystem.ReScale(droneTransform, droneSize);

        isRepairing = false;

        iRepairable.SetRepairStatue(false);
        SetDroneMovement(true);
    }

    public override void PlayDroneAction()
    {
        if (isRepairing)
        {
            if (moveTargetTransform == null || iRepairable == null)
            {
                GetBackToTurret();
                return;
            }

            // Snapping onto the target keeps the distance near zero, so the base range check keeps
            // calling StartDroneAction. That call returns early while isRepairing is set.
            droneTransform.position = moveTargetTransform.position;

            Repair();
        }
    }
    #endregion

    #region Repairing Methods
    private void Repair()
    {
        if (iRepairable.CanRepair())
        {
            // lineDelay holds the next time a spark is allowed. With a lineDelayTimer of 0.15 at
            // time 10, the next spark comes after 10.15.
            if (lineDelay < Time.time)
            {
                TweenSparklePosition();
                audioManager.PlaySFX(audioClipType);
            }

            // Runs on every fixed tick during repair with the per-tick amount.
            iRepairable.Repair(droneRepairAmount);
        }
        else
        {
            GetBackToTurret();
        }
    }
    private void TweenSparklePosition()
    {
        lineDelay = Time.time + lineDelayTimer;

        // The index advances before it is used, so sparks go through the list as 1, 2, 0, 1 and so
        // on for three entries.
        index++;
        if (index >= SparksPositionsList.Count)
        {
            index = 0;
        }

        // Only the line's second point moves, and its first point is left in place.
        SparksParticles.SetPosition(1, SparksPositionsList[index]);
    }
    #endregion
}
