/*
 * Counts the main core's drones by role for the HQ panel and hands each drone to the turret
 * controller that runs them. BuildDrones passes every drone listed by PlayerDataStore through
 * AddDrone, then refreshes the panel texts. AddDrone raises the counts, reports one achievement
 * step and adds the drone to droneTurretController.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PlayerDronesManager : SceneSingleton<PlayerDronesManager>
{
    [SerializeField]
    DroneTurretController droneTurretController;
    [HideInInspector]
    public int dronesCount;
    [SerializeField]
    public GameObject dronesHQUI;
    [SerializeField]
    public TextMeshProUGUI scrapperDronesCountText;
    int scrapperDronesCount;
    [SerializeField]
    public TextMeshProUGUI attackDronesCountText;
    int attackDronesCount;
    [SerializeField]
    public TextMeshProUGUI engineerDronesCountText;
    int engineerDronesCount;
    [SerializeField]
    public TextMeshProUGUI totalDronesCount;






    /// <summary>
    /// The per-role counters are only ever incremented in this class, so a second call adds the
    /// same drones on top of the existing counts.
    /// </summary>
    public void BuildDrones()
    {

        List<Drone> drones = PlayerDataStore.Instance.GetMainCoreDronesList();
        
        foreach(Drone d in drones)
        {
            AddDrone(d);
        }            

        RefreshUI();
        droneTurretController.ActivateDrones();
    }



    public void DisableDrones()
    {
        droneTurretController.DisableTurret();
    }
    public void ActivateDrones()
    {
        droneTurretController.ActivateTurret();
    }

    public void SetMainParent(Transform parent)
    {
        droneTurretController.transform.parent = parent;
    }
    public void RefreshDrones()
    {
        droneTurretController.RefreshTurret();
        droneTurretController.UpdateDronesRange(PlayerDataStore.Instance.GetMainCoreRangePercent());
    }

    public void AddDrone(Drone drone)
    {
        dronesCount++;
        // Skipped when there is no achievements instance.
        GameAchievementsManager.Instance?.Add_AchievementTypes(AchievementTypes.HQDronesCount, 1);

        // Drones of any other prefab type raise only dronesCount.
        switch (drone.dronePrefab)
        {
            case PrefabTypes.Drone_Scrapper:
                scrapperDronesCount++;
            break;
            case PrefabTypes.Drone_Attack:
                attackDronesCount++;
            break;
            case PrefabTypes.Drone_Engineer:
                engineerDronesCount++;
                break;
        }

        droneTurretController.AddDrone(drone);
        droneTurretController.ActivateDrones();
    }



    /// <summary>
    /// The panel starts collapsed.
    /// </summary>
    void Start()
    {
        SetUIState(false);
    }
    /// <summary>
    /// When shown, the texts are refreshed before scaling from 0 to 1 so the panel opens with
    /// current numbers. When hidden, it is only scaled to 0, not deactivated.
    /// </summary>
    public void SetUIState(bool isShown)
    {
        if(isShown)
        {
            RefreshUI();
            TweenController.ScaleV3(dronesHQUI.transform, 0, 1, TweenDuration.Very_Short);
        }
        else
        {
            TweenController.ScaleV3(dronesHQUI.transform, 1, 0, TweenDuration.Very_Short);
        }
    }
    public void RefreshUI()
    {
        scrapperDronesCountText.text = scrapperDronesCount.ToString();
        attackDronesCountText.text  = attackDronesCount.ToString();
        engineerDronesCountText.text = engineerDronesCount.ToString();
        // Shown as current/max, for example 3/5.
        totalDronesCount.text = dronesCount.ToString() + "/" + PlayerDataStore.Instance.GetMaxHQDronesCount().ToString();
    }
}
