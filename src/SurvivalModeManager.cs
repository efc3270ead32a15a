/*
 * Runs a survival mission. SetUpMode targets the player, ties boss spawning to the heat timer and
 * shows the mini boss timer. StartMode schedules the end boss wave 15 seconds later; that boss
 * gets the mission arrow, and destroying it wins the game. The mini and mid boss fleets spawn from
 * the heat percent, and destroying the mid boss wins early only in an enabled demo build. EndMode
 * removes the heat subscription and cancels a pending end boss spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class SurvivalModeManager : MonoBehaviour, IMissionModeManager
{
    Transform targetTransform;

    [Space]
    [Header("Mode Logic")]
    [SerializeField] private BossesFleet MiniBossFleet;

    [Space]
    [SerializeField] private BossesFleet MidBossFleet;


    [Space]
    [SerializeField] List<PrefabTypes> EndBossFleetList;


    [Space]
    [Header("Mode Bonus Rating")]
    [SerializeField] private int MissionRating = 25000;
    [SerializeField] private float RatingPerSecEarly = 25;
    /// <summary>
    /// Radius passed to the boss spawner for the end boss wave.
    /// </summary>
    [SerializeField] private float EndBossSpawningRadius = 200;

    public void SetUpMode()
    {
        targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += SpawnBoss;
        SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(MiniBossFleet.fleetPercent);
    }

    public void StartMode()
    {
        // Invoked by name; the string must match SpawnEndBoss, and EndMode cancels it by the same
        // name.
        Invoke("SpawnEndBoss", 15);
    }

    public void EndMode(bool isPlayerWon)
    {
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= SpawnBoss;
        // Cancels the end boss spawn if the game ends within the first 15 seconds.
        CancelInvoke("SpawnEndBoss");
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

        float secDifference = gameLength - currentTime;


        // Example: a 600 s game length with 400 s survived gives 200 × 25 = 5000; otherwise the
        // result is -1.
        if (secDifference > 0)
        {
            return (int)(secDifference * RatingPerSecEarly);
        }

        return -1;

    }

    void SpawnBoss(float percent)
    {
        // Both fleets are checked independently on every event. After the mid boss spawns, the
        // timer is set to 1, the full heat percentage.
        if (MiniBossFleet.CanSpawnFleet(percent))
        {
            MiniBossFleet.SpawnFleet();

            SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(MidBossFleet.fleetPercent);
        }
        if (MidBossFleet.CanSpawnFleet(percent))
        {
            MidBossFleet.SpawnFleet(MidBossDestroyed);

            SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(1);
        }
    }


    void SpawnEndBoss()
    {
        // The spawner returns the boss transform, which gets the main mission arrow;
        // EndBossDestroyed is its destruction callback.
        Transform boss = SceneSingleton<AIBossSpawner>.Instance.SpawnBossWave(EndBossFleetList, EndBossSpawningRadius, EndBossDestroyed, true, true);

        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(boss);
    }

    public void EndBossDestroyed()
    {
        SceneSingleton<GameManager>.Instance.EndGame(true);
    }

    public void MidBossDestroyed()
    {
        // Wins the game only when a demo manager exists and the demo is enabled; otherwise the mid
        // boss's death has no effect here.
        if (Singleton<DemoBuildManager>.Instance != null)
        {
            if (Singleton<DemoBuildManager>.Instance.IsDemoEnabled())
            {
                SceneSingleton<GameManager>.Instance.EndGame(true);
            }
        }
    }
}
