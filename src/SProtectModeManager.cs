/*
 * Runs a mission mode in which a neutral station must be protected. SetUpMode ties boss fleet
 * spawning to the heat timer, targets the station child and shows the first fleet's timer.
 * StartMode builds the station with no faction, and losing the station ends the game as a loss. On
 * a won hard mission, EndMode reports the surviving-parts fraction for achievements. The bonus
 * rating scales with the number of surviving station parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class SProtectModeManager : MonoBehaviour, IMissionModeManager
{
    Transform targetTransform;

    [Space]
    [Header("Mode Logic")]
    [SerializeField] SpriteRenderer mapIconSpriteRenderer;

    [SerializeField] List<BossesFleet> BossesFleetsList;

    [Space]
    [Header("Mode Bonus Rating")]
    [SerializeField] private int MissionRating = 25000;
    /// <summary>
    /// Points for each surviving station part.
    /// </summary>
    [SerializeField] private float BonusRatingPerStationPartSurvived = 20;

    public void SetUpMode()
    {
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += SpawnBossesFleet;
        // The mode target is the station child rather than the player.
        targetTransform = GetComponentInChildren<StationMissionManager>().transform;
        SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(BossesFleetsList[0].fleetPercent);
    }

    public void StartMode()
    {
        BuildStation();
    }

    public void EndMode(bool isPlayerWon)
    {
        if (isPlayerWon && SceneSingleton<GameMissionManager>.Instance.IsMissionHard())
        {
            // Reports the fraction of station parts still standing; for example, 30 of 40 gives
            // 0.75.
            Singleton<GameAchievementsManager>.Instance?.SProtectMissionCompleted(GetComponentInChildren<StationMissionManager>().GetSurvivedPartsPercent());
        }

        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= SpawnBossesFleet;
    }

    public Transform GetModeTarget()
    {
        return targetTransform;
    }

    public int GetMissionCompletedRating()
    {
        return MissionRating;
    }

    public int GetBonusRating(bool isPlayerWon)
    {
        // Example: 30 surviving parts × 20 gives 600. This method never returns -1.
        return (int)(GetComponentInChildren<StationMissionManager>().GetSurvivedPartsCount() * BonusRatingPerStationPartSurvived);
    }

    void SpawnBossesFleet(float timePercent)
    {
        for (int i = 0; i < BossesFleetsList.Count; i++)
        {
            // Every fleet is checked on each heat event. After a spawn, the boss timer moves to
            // the next fleet's percent, or it ends after the last fleet.
            if (BossesFleetsList[i].CanSpawnFleet(timePercent))
            {
                BossesFleetsList[i].SpawnFleet();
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

    private void BuildStation()
    {
        GetComponentInChildren<StationMissionManager>().SpawnStation(StationDestroyed, AIFaction.None);
    
        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(transform);
        SceneSingleton<GameMissionManager>.Instance.SetMapIcon(mapIconSpriteRenderer);        

        // Called by name after 2 seconds, so the string must match CameraTargetStation.
        Invoke("CameraTargetStation", 2);
    }

    public void StationDestroyed()
    {
        // Losing the station is a defeat in this mode.
        SceneSingleton<GameManager>.Instance.EndGame(false);
    }

    private void CameraTargetStation()
    {
        if (SaveSystem.GetSkipBossSetting() == false)
        {
            SceneSingleton<GameCameraManager>.Instance.SetCameraTarget(transform, null, SceneSingleton<GameMissionManager>.Instance.GetCameraSizeOffset());
        }
    }


}
