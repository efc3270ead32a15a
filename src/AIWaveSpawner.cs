/*
 * Launches timed fleet waves around the player or the mission target. SetUp starts the countdown
 * but leaves spawning paused until ResumeSpawner is called. FixedUpdate then spawns a wave each
 * time the timer from AIDataStore runs out and starts the next countdown. A wave is a list of
 * random swarm types, cut down while a boss is active, handed to a pooled AIFleetManager that
 * places it on a ring of spawningRadius.
 */
using System.Collections.Generic;
using UnityEngine;
public class AIWaveSpawner : SceneSingleton<AIWaveSpawner>, ISpawner
{
    private float timer = default;

    private AIDataStore aIDataStore = default;

    private Transform targetTransform = default;

    private float spawningRadius = default;

    private int activeWaveShips = default;
    private bool isBossOn = default;
    private bool isSpawning = false;
    private AIFaction fleetAIFaction = default;
    private float spawningBossPercent = default;

    private bool isActivated = default;

    public void SetUp(bool isActivated, bool isPlayerTargeting)
    {
        this.isActivated = isActivated;
        activeWaveShips = 0;

        aIDataStore = Singleton<AIDataStore>.Instance;
        spawningRadius = aIDataStore.GetWaveSpawningRadius();
        spawningBossPercent = aIDataStore.GetWaveBossPercent();

        if (isPlayerTargeting)
        {
            targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        }
        else
        {
            targetTransform = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();
        }

        StartTimer();

        // Starts paused even though the timer is running, so nothing spawns until ResumeSpawner is
        // called.
        isSpawning = false;
    }

    public void SetUpAIFaction(AIFaction fleetAIFaction)
    {
        this.fleetAIFaction = fleetAIFaction;
    }

    public void PauseSpawner()
    {
        isSpawning = false;
    }

    public void ResumeSpawner()
    {
        isSpawning = true;
    }

    private bool isBossActive = default;
    public void BossActivated()
    {
        isBossActive = true;
    }

    public void BossDectivated()
    {
        isBossActive = false;
    }

    public void StartTimer()
    {
        timer = Time.time + Singleton<AIDataStore>.Instance.GetNextWaveTimer();
    }

    private void FixedUpdate()
    {
        if (isActivated == false) return;
        if (isSpawning == false) return;

        // The timer follows Time.time even while paused, so an interval that ran out during a
        // pause fires on the first FixedUpdate after resuming.
        if (timer < Time.time)
        {
            SpawnNextWave();
            StartTimer();
        }
    }

    private void SpawnNextWave()
    {
        int count = Singleton<AIDataStore>.Instance.GetWaveCount();

        // The count is truncated after scaling, so 5 with a boss percent of 0.5 gives 2. A result
        // of 0 skips the wave, but the timer still restarts.
        if (isBossActive) count = (int)(count * spawningBossPercent);

        if (count > 0)
        {
            List<PrefabTypes> typesList = new List<PrefabTypes>();
            for (int i = 0; i < count; i++)
            {
                typesList.Add(aIDataStore.GetAIWaveSwarm());
            }

            AIFleetManager afm = MasterPool.CreateNew(PrefabTypes.AIFleetManager).GetComponent<AIFleetManager>();
            // The wave gets no destroy callback and no heat-based speed change.
            afm.SetUpRadius(typesList, targetTransform, spawningRadius, null, false, fleetAIFaction);
        }
    }
}
