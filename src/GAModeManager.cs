/*
 * Runs a mode in which a trader fleet travels toward a goal placed at fleetGoalXOffset on the x
 * axis. SetUpMode subscribes boss spawning to the heat timer and places the goal. StartMode starts
 * the fleet, aims the main arrow at the fleet's first child and gives the fleet and goal to the
 * distance panel. Each heat change spawns every boss fleet whose condition is met, then moves the
 * boss timer to the next fleet or ends it after the last. The bonus scales with surviving traders,
 * and EndMode reports hard-mode wins and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GAModeManager : MonoBehaviour, IMissionModeManager
{
    [Space]
    [Header("Mode Bonus Rating")]
    [SerializeField] private int MissionRating = 25000;
    [SerializeField] private float BonusRatingPerTraderSurvived = 20f;

    [Space]
    [Header("Mode Logic")]
    [SerializeField] private TraderFleetManager traderFleetManager;
    [SerializeField] private List<BossesFleet> BossesFleetsList;

    [Space]
    [Header("Fleet Goal")]
    [SerializeField] float fleetGoalXOffset;
    [SerializeField] Transform fleetGoal;
    [SerializeField] SpriteRenderer fleetGoalMapIcon;

    public void SetUpMode()
    {
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += new System.Action<float>(SpawnBossesFleet);
        SetMissionGoal();

        // BossesFleetsList must have at least one fleet, as entry 0 is read directly.
        SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(BossesFleetsList[0].fleetPercent);
    }

    public void StartMode()
    {
        StartFleetMovement();
        // A DistancePanelController must exist in the scene. It receives the fleet's first child
        // and the goal.
        FindObjectOfType<DistancePanelController>().SetController(GetModeTarget(), fleetGoal);
    }

    public void EndMode(bool isPlayerWon)
    {
        if(isPlayerWon && SceneSingleton<GameMissionManager>.Instance.IsMissionHard())
        {
            Singleton<GameAchievementsManager>.Instance?.GAMissionCompleted(traderFleetManager.fleetPercent);
        }
       
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= new System.Action<float>(SpawnBossesFleet);
    }

    public Transform GetModeTarget()
    {
        // The fleet's first child stands in for the whole fleet in the arrow, the camera and the
        // distance panel.
        return traderFleetManager.transform.GetChild(0);
    }

    public int GetMissionCompletedRating()
    {
        return MissionRating;
    }
    public int GetBonusRating(bool isPlayerWon)
    {
        // For example, 12 survivors at the default 20 per trader give 240. isPlayerWon is not
        // read.
        return (int)(traderFleetManager.GetTraderSurvivedCount() * BonusRatingPerTraderSurvived);
    }

    private void SpawnBossesFleet(float timePercentage)
    {
        for (int i = 0; i < BossesFleetsList.Count; i++)
        {
            // timePercentage is passed straight through, unlike BHModeManager, which inverts its
            // fraction first.
            if (BossesFleetsList[i].CanSpawnFleet(timePercentage))
            {
                BossesFleetsList[i].SpawnFleet(null);
                if (i + 1 < BossesFleetsList.Count)
                {
                    SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(BossesFleetsList[i + 1].fleetPercent);
                }
                else
                {
                    SceneSingleton<BossTimerUIController>.Instance.EndBossTimer();
                }
            }
        }
    }

    private void StartFleetMovement()
    {
        this.traderFleetManager.Setup(false);
        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(this.traderFleetManager.transform.GetChild(0), null);

        Invoke(nameof(CameraTargetFleet),2f);
    }

    private void CameraTargetFleet()
    {
        if (!SaveSystem.GetSkipBossSetting())
        {
            GameMissionManager gameMissionManager = SceneSingleton<GameMissionManager>.Instance;
            SceneSingleton<GameCameraManager>.Instance.SetCameraTarget(this.traderFleetManager.transform.GetChild(0), null, gameMissionManager.GetCameraSizeOffset());
        }
    }

    private void SetMissionGoal()
    {
        // Sets the goal's world position to x = fleetGoalXOffset, y = 0.
        fleetGoal.transform.position =  new Vector2(fleetGoalXOffset, 0); 
        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(fleetGoal, fleetGoal.GetComponent<SpriteRenderer>().sprite);
        fleetGoalMapIcon.color = SceneSingleton<GameMissionManager>.Instance.GetMapIconColor();
    }
}
