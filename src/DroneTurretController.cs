/*
 * Spawns and manages a group of drones for a core. SetTurret builds droneCore.DroneCount drones on
 * spawn points taken in turn, activates them and reads the base drone range. RefreshTurret
 * reapplies range bonuses, adds drones granted by level-up rewards up to the core's maximum, and
 * pushes the current chips to every drone. Stun and disable switch all drones off together. For
 * player-targeting turrets, FixedUpdate also switches them off while the mission target is out of
 * drone range.
 */
using UnityEngine;
using System.Collections.Generic;

public class DroneTurretController : TurretController
{
    List<DroneController> droneControllersList = new List<DroneController>();
    [SerializeField]
    private List<Transform> dronesSpawnPointsList;
    [SerializeField]
    private DetectionType turretTargetDetectionType;

    private Drone turretDrone;
    private Transform targetTransfrom;

    private float dronesRange;

    private DroneCore droneCore;

    private bool isDisabled = false;
    private bool isStunned = false;

    private int index = 0;

    private void OnEnable()
    {
        // Each enable grows the turret from scale 0 to 1 and clears the disabled and stunned
        // flags, so it starts active.
        TweenController.Scale(transform, 0, 1, TweenDuration.Short);
        isDisabled = false;
        isStunned = false;
    }

    private void FixedUpdate()
    {
        // Skipped while stunned, so the range check cannot reactivate drones during a stun; with
        // no mission target nothing changes.
        if (turretTargetDetectionType == DetectionType.Player && !isStunned)
        {
            if (targetTransfrom != null)
            {
                if (Vector3.Distance(turretTransform.position, targetTransfrom.position) > dronesRange)
                    DisableTurret();
                else if (isDisabled)
                    ActivateTurret();
            }
        }
    }

    public override void StunTurret(bool isStunned)
    {
        // Repeating the same stun state does nothing, so a second unstun cannot activate drones
        // that were disabled for range.
        if (this.isStunned == isStunned)
            return;

        this.isStunned = isStunned;

        if (isStunned)
            DisableTurret();
        else
            ActivateTurret();
    }
    public override void DisableTurret()
    {
        // Guarded by isDisabled so drones get DisableDrone once per change of state;
        // ActivateTurret mirrors this.
        if (isDisabled)
            return;

        isDisabled = true;

        foreach (var item in droneControllersList)
        {
            item.DisableDrone();
        }
    }
    public override void ActivateTurret()
    {
        if (!isDisabled)
            return;

        isDisabled = false;

        foreach (var item in droneControllersList)
        {
            item.ActivateDrone();
        }
    }

    public override void DestroyTurret()
    {
        foreach (var item in droneControllersList)
        {
            if (item != null)
                item.DestroyDrone();
        }

        droneControllersList.Clear();
    }

    public override void SetTurret(Core core)
    {
        droneCore = (DroneCore)core;
        targetTransfrom = GameMissionManager.Instance.GetMissionTarget();

        turretTargetDetectionType = coreController.GetCoreTargetDetectionType();

        AddDrones();
        ActivateDrones();

        // Range starts from the drone's base value with a zero percent bonus until the next
        // refresh.
        dronesRange = turretDrone.GetDroneRange(0);
    }

    public void AddDrones()
    {
        turretDrone = droneCore.coreDrone;
        droneControllersList = new List<DroneController>();
        for (int i = 0; i < droneCore.DroneCount; i++)
        {
            BuileDrone(turretDrone);
        }
    }
    public void AddDrone(Drone d)
    {
        if (droneControllersList == null)
            droneControllersList = new List<DroneController>();

        BuileDrone(d);
    }
    public void BuileDrone(Drone d)
    {
        Transform spawnPoint = GetSpawnPoint();
        DroneController droneController = MasterPool.Get(d.dronePrefab, spawnPoint).GetComponent<DroneController>();
        droneController.SetDrone(spawnPoint, d, turretChipsContainer, turretTargetDetectionType);
        droneControllersList.Add(droneController);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();

        UpdateDronesRange(PlayerDataStore.Instance.GetCoresRangePercent());

        DroneLevelUpReward lvlReward = (DroneLevelUpReward)PlayerDataStore.Instance.GetLevelUpReward(droneCore);

        if (lvlReward != null)
        {
            int repeats = PlayerDataStore.Instance.GetLevelUpRewardsCount(lvlReward);

            // The target count is the base count plus the reward's drones per repeat. Base 3 with
            // two repeats of 1 drone gives 5, so with 3 existing, 2 are built. A target above
            // maxDronesCount adds none.
            int newDrones = (repeats * lvlReward.addDronesCount) + droneCore.DroneCount;
            int currentDrones = droneControllersList.Count;

            if (newDrones > currentDrones && newDrones <= droneCore.maxDronesCount)
            {
                for (int i = 0; i < (newDrones - currentDrones); i++)
                {
                    BuileDrone(turretDrone);
                }

                // Activates every drone in the list, old and new.
                ActivateDrones();
            }
        }


        RefreshDrones();
    }

    public float GetDroneRangePercent(float percent)
    {
        DroneLevelUpReward lvlReward = (DroneLevelUpReward)PlayerDataStore.Instance.GetLevelUpReward(droneCore);

        if (lvlReward != null)
        {
            float repeats = PlayerDataStore.Instance.GetLevelUpRewardsCount(lvlReward);

            // Adds the reward's range percentage once per repeat: 10 with two repeats adds 20 to
            // the given percent.
            percent += (lvlReward.rangePercent * repeats);
        }

        return percent;
    }

    public void UpdateDronesRange(float percent = 0)
    {
        percent = GetDroneRangePercent(percent);

        dronesRange = turretDrone.GetDroneRange(percent);
    }
    public void ActivateDrones()
    {
        foreach (var item in droneControllersList)
        {
            item.ActivateDrone();
        }
    }
    public void RefreshDrones()
    {
        foreach (var item in droneControllersList)
        {
            item.RefreshDrone(turretChipsContainer);
        }
    }

    public Transform GetSpawnPoint()
    {
        // Hands out spawn points round-robin: with three points the sequence is 0, 1, 2, 0.
        int targetIndex = index;
        index++;

        if (index >= dronesSpawnPointsList.Count)
            index = 0;

        return dronesSpawnPointsList[targetIndex];
    }
}
