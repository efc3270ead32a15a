/*
 * Keeps a fixed number of patrol squads alive around a target. SetUp reads the radius and boss
 * scaling from AIDataStore and picks the player or the mission target as anchor. Spawning stays
 * off until ResumeSpawner is called. CalculateSpawningUnits tops up the count, and PatrolDestroyed
 * triggers it again after each loss. New squads are placed on the edge of the spawning radius, and
 * GetRandomInsidePos supplies roaming points inside it.
 */
using UnityEngine;

public class AIPatrolSpawner : SceneSingleton<AIPatrolSpawner>, ISpawner
{
    private bool isActivated = default;
    /// <summary>
    /// Counts squads, not individual ships. It rises in SpawnNewPatrol and falls in
    /// PatrolDestroyed.
    /// </summary>
    private int activePatrolShips = default;
    private float spawningRadius = default;
    private Transform targetTransform = default;
    private AIDataStore aIDataStore = default;
    private float spawningBossPercent = default;

    private bool isSpawning = false;

    public void SetUp(bool isActivated, bool isPlayerTargeting)
    {
        this.isActivated = isActivated;

        activePatrolShips = 0;

        aIDataStore = Singleton<AIDataStore>.Instance;
        spawningRadius = aIDataStore.GetPatrolSpawningRadius();
        spawningBossPercent = aIDataStore.GetPatrolBossPercent();

        if (isPlayerTargeting)
        {
            targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        }
        else
        {
            targetTransform = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();
        }
    }

    public void PauseSpawner()
    {
        isSpawning = false;
    }

    public void ResumeSpawner()
    {
        isSpawning = true;
    }

    public void CalculateSpawningUnits()
    {
        // The shortfall is scaled while a boss is active and then truncated. A shortfall of 5 with
        // a boss percent of 0.5 spawns 2.
        int count = aIDataStore.PatrolUnitsNumber - activePatrolShips;

        if (isBossActive) count = (int)(count * spawningBossPercent);

        if (count > 0)
            SpawnPatrols(count);
    }

    /// <summary>
    /// Checks activation and pause state here, so calls to CalculateSpawningUnits while paused
    /// spawn nothing and are not queued.
    /// </summary>
    public void SpawnPatrols(int count)
    {
        if (isActivated == false) return;

        if (isSpawning == false) return;

        for (int i = 0; i < count; i++)
        {
            SpawnNewPatrol();
        }
    }

    public void PatrolDestroyed()
    {
        activePatrolShips--;

        CalculateSpawningUnits();
    }

    public void SpawnNewPatrol()
    {
        activePatrolShips++;

        Transform patrolTransform = Instantiate(aIDataStore.GetAIPatrol()).transform;

        ObjectSystem.SetOnRandomEdgePos(patrolTransform, targetTransform, spawningRadius);
    }

    /// <summary>
    /// Picks a uniform point on the XY plane within spawningRadius of the current target position.
    /// </summary>
    public Vector3 GetRandomInsidePos()
    {
        return targetTransform.position + (Vector3)(UnityEngine.Random.insideUnitCircle * spawningRadius);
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
}
