/*
 * Runs a mission mode in which an enemy station must be destroyed. SetUpMode targets the player,
 * ties boss fleet spawning to the heat timer and shows the first fleet's timer. StartMode builds
 * the Red-faction station, sets the mission arrow and map icon, and moves the camera to the
 * station after a delay. Destroying the station ends the game as a win, EndMode removes the heat
 * subscription, and the bonus rating rewards seconds left before the full game length.
 */
using System.Collections.Generic;
using UnityEngine;

public class SDestroyModeManager : MonoBehaviour, IMissionModeManager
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
    /// Bonus points for each second finished before the game length, used in GetBonusRating.
    /// </summary>
    [SerializeField] private float BonusRatingPerSecEarly = 20;

    public void SetUpMode()
    {
        targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += SpawnBossesFleet;
        // Requires at least one entry in BossesFleetsList.
        SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(BossesFleetsList[0].fleetPercent);
    }

    public void StartMode()
    {
        BuildStation();
    }

    public void EndMode(bool isPlayerWon)
    {
        // Unsubscribes first so no boss fleets spawn after the game has ended.
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= SpawnBossesFleet;
        if (!isPlayerWon)
        {
            WarpStationEndGame();
        }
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
        float gameLength = SceneSingleton<GameMissionManager>.Instance.GetGameTimeSec();
        float currentTime = SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived();

        // Example: a 600 s game length with 450 s survived gives 150 × 20 = 3000 bonus points.
        float secDifference = gameLength - currentTime;

        if (secDifference > 0)
        {
            return (int)(secDifference * BonusRatingPerSecEarly);
        }

        // Returns -1 when no time remains, for example 600 s survived of 600.
        return -1;

    }

    void SpawnBossesFleet(float timePercent)
    {
        // Every fleet is checked on each heat event. After a spawn, the boss timer moves to the
        // next fleet's percent, or it ends after the last fleet.
        for (int i = 0; i < BossesFleetsList.Count; i++)
        {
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
        // The station manager calls StationDestroyed once every station in its list has been
        // destroyed.
        GetComponentInChildren<StationMissionManager>().SpawnStation(StationDestroyed, AIFaction.Red);
        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(transform);
        SceneSingleton<GameMissionManager>.Instance.SetMapIcon(mapIconSpriteRenderer);

        // Called by name after 2 seconds, so the string must match CameraTargetStation.
        Invoke("CameraTargetStation", 2);
    }

    private void WarpStationEndGame()
    {

    }

    public void StationDestroyed()
    {
        SceneSingleton<GameManager>.Instance.EndGame(true);
    }

    private void CameraTargetStation()
    {
        // Skipped when the saved skip-boss setting is on.
        if (SaveSystem.GetSkipBossSetting() == false)
        {
            SceneSingleton<GameCameraManager>.Instance.SetCameraTarget(transform, null, SceneSingleton<GameMissionManager>.Instance.GetCameraSizeOffset());
        }
    }
}
