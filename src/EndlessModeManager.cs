/*
 * Runs an endless mode driven by the heat timer. Each heat change checks the thresholds in
 * bossesSpawnPercent and spawns the next boss wave for each threshold crossed. When the value
 * reaches the current round number, every threshold moves up by one and the thresholds are
 * re-armed. A one-second coroutine started by StartMode raises the swarm, wave and patrol counts
 * in AIDataStore at set intervals. SetUpMode subscribes both handlers and EndMode stops the
 * coroutine and unsubscribes them, so the two calls must be paired. EndlessBossesFleet steps
 * through its waves and, once past the end, keeps growing the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessModeManager : MonoBehaviour, IMissionModeManager
{
    [Space]
    [Header("Mode Bonus Rating")]
    [SerializeField] private int MissionRating = 25000;
    [SerializeField] private float BonusRatingPerSecSurvived = 20f;

    /// <summary>
    /// The heat value at which the next round completes. It starts at 1 and goes up by one each
    /// round.
    /// </summary>
    private int currentRound = 1;

    [Space]
    [Header("Endless Fleets Variables")]
    [SerializeField] private int SecToAddOneSwarm = 60;
    [SerializeField] private int SecToAddOneWave = 60;
    [SerializeField] private int SecToAddOnePatrol = 180;

    private Transform targetTransform;
    /// <summary>
    /// bossesSpawnPercent holds the heat values at which bosses spawn. Each round adds 1 to every
    /// entry, so 0.5 becomes 1.5 in round 2.
    /// </summary>
    [Space]
    [Header("Mode Logic")]
    [Header("Bosses Fleets")]
    [SerializeField] private List<float> bossesSpawnPercent;
    /// <summary>
    /// Holds one flag per threshold. The flags are cleared each round so every threshold can fire
    /// again.
    /// </summary>
    private List<bool> isBossesSpawnedList;
    [SerializeField] private EndlessBossesFleet endlessBossFleet;

    public void SetUpMode()
    {
        targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        currentRound = 1;
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += new Action<float>(SpawnBossesFleets);
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += new Action<float>(GameRoundCompleted);
        // bossesSpawnPercent needs at least one entry, since element 0 is read directly.
        SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(bossesSpawnPercent[0]);
        isBossesSpawnedList = new List<bool>();
        foreach (float f in bossesSpawnPercent)
        {
            isBossesSpawnedList.Add(false);
        }

    }

    public void StartMode()
    {
        StartCoroutine(EndlessCounter());
    }

    public void EndMode(bool isPlayerWon)
    {
        StopAllCoroutines();

        if (SceneSingleton<GameMissionManager>.Instance.IsMissionHard())
        {
            var heatTime = SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived();
            Singleton<GameAchievementsManager>.Instance?.EndlessMissionCompleted(heatTime);
        }

        // Removing with a fresh delegate works because delegates compare equal by target and
        // method.
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= new Action<float>(SpawnBossesFleets);
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= new Action<float>(GameRoundCompleted);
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
        float heatSeconds = SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived();
        // Adds the survival bonus straight into the rating system and returns -1 instead of a
        // value. For example, 300 heat seconds at 20 per second adds 6000 under TimeSurvived.
        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.TimeSurvived, (int)(BonusRatingPerSecSurvived * heatSeconds));
        return -1;
    }

    private void SpawnBossesFleets(float percent)
    {
        for (int i = 0; i < bossesSpawnPercent.Count; i++)
        {
            // The comparison is strict, so a percent equal to a threshold does not spawn yet. If
            // one call crosses several thresholds, each one spawns its own fleet.
            if (percent > bossesSpawnPercent[i] && !isBossesSpawnedList[i])
            {
                isBossesSpawnedList[i] = true;
                endlessBossFleet.SpawnFleet();
                if (i + 1 < bossesSpawnPercent.Count)
                {
                    SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(bossesSpawnPercent[i + 1]);
                }
            }
        }
    }

    private void GameRoundCompleted(float percent)
    {
        // Runs after SpawnBossesFleets on the same event because it was subscribed second.
        // Thresholds crossed in this call are therefore handled before they shift.
        if (percent >= currentRound)
        {
            for (int i = 0; i < bossesSpawnPercent.Count; i++)
            {
                bossesSpawnPercent[i]++;
            }
            for (int i = 0; i < isBossesSpawnedList.Count; i++)
            {
                isBossesSpawnedList[i] = false;
            }
            SceneSingleton<BackgroundColorChanger>.Instance.ResetBackgroundColor();
            currentRound++;
            SceneSingleton<BossTimerUIController>.Instance.SetBossTimer(bossesSpawnPercent[0]);
        }
    }

    private void AddOneSwarm()
    {
        Singleton<AIDataStore>.Instance.AddedSwarmUnitNumber++;
    }

    private void AddOneWave()
    {
        Singleton<AIDataStore>.Instance.AddedWaveUnitNumber++;
    }

    private void AddOnePatrol()
    {
        Singleton<AIDataStore>.Instance.AddedPatrolNumber++;
    }

    /// <summary>
    /// Cached and reused, so each tick does not create a new wait object.
    /// </summary>
    private WaitForSeconds delay = new WaitForSeconds(1f);
    /// <summary>
    /// Counts whole seconds. With the defaults, a swarm unit and a wave unit are added at 60, 120
    /// and so on, and a patrol at 180, 360 and so on. Every interval must be positive, because
    /// integer modulo by zero throws.
    /// </summary>
    IEnumerator EndlessCounter()
    {
        int seconds = 0;

        while (true)
        {
            yield return delay;
            seconds++;
            if (seconds % SecToAddOneSwarm == 0)
            {
                AddOneSwarm();
            }
            if (seconds % SecToAddOneWave == 0)
            {
                AddOneWave();
            }
            if (seconds % SecToAddOnePatrol == 0)
            {
                AddOnePatrol();
            }
        }
    }
}

[Serializable]
public class FleetStep
{
    public List<PrefabTypes> fleetTypes;
}

[Serializable]
public class EndlessBossesFleet
{
    public List<EndlessBossFleet> BossFleetWaves;
    [SerializeField] private PrefabTypes PrefabToAddAfterMaxWaves;
    /// <summary>
    /// Index of the next wave to spawn. It never moves past the last entry.
    /// </summary>
    [HideInInspector] public int stepIndex;

    public void SpawnFleet()
    {
        // Spawns the current wave at AIDataStore's boss radius and points a boss arrow at it in
        // the Red faction colour.
        Transform fleet = SceneSingleton<AIBossSpawner>.Instance.SpawnBossWave(BossFleetWaves[stepIndex].BossFleetWaves, Singleton<AIDataStore>.Instance.GetBossSpawningRadius(), null, false, true);
        SceneSingleton<PlayerArrowsManager>.Instance.SpawnArrow(fleet, Singleton<AIDataStore>.Instance.bossSprite, Singleton<AIDataStore>.Instance.GetFactionColor(AIFaction.Red));
        stepIndex++;
        if (stepIndex >= BossFleetWaves.Count)
        {
            // Past the end, the index stays on the last wave, which gains one more
            // PrefabToAddAfterMaxWaves entry on each later spawn.
            stepIndex--;
            BossFleetWaves[stepIndex].BossFleetWaves.Add(PrefabToAddAfterMaxWaves);
        }
    }
}

[Serializable]
public class EndlessBossFleet
{
    public List<PrefabTypes> BossFleetWaves;
}
