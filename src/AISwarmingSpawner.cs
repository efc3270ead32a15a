/*
 * Keeps a target number of swarming units alive around an anchor, either the player or the mission
 * target. The target count is reduced while a boss is active, and SwarmingShipDestroyed refills it
 * after each loss. Each unit appears after a delay at a random edge position or at one of the
 * configured spawning points. It is given the swarm faction, built, pointed at the anchor and tied
 * back to the counter. In endless missions its engine power is raised by the current heat.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISwarmingSpawner : SceneSingleton<AISwarmingSpawner>, ISpawner
{
    private GameMissionManager gameMissionManager = default;

    private bool isActivated = default;
    private int activeSwarmingShips = default;
    private float spawningRadius = default;
    private Transform targetTransform = default;
    private AIDataStore aIDataStore = default;
    private float swarmingSpawningDelay = default;
    private float spawningBossPercent = default;
    private AIFaction swarmAIFaction = default;

    private bool isSpawning = false;

    /// <summary>
    /// When empty, units spawn on the edge of spawningRadius. Otherwise they spawn at a random
    /// entry from this list.
    /// </summary>
    private List<Transform> spawningPointsList = new List<Transform>();

    public void SetUpAIFaction(AIFaction swarmAIFaction)
    {
        this.swarmAIFaction = swarmAIFaction;
    }

    public void SetUp(bool isActivated, bool isPlayerTargeting)
    {

        gameMissionManager = SceneSingleton<GameMissionManager>.Instance;

        this.isActivated = isActivated;
        activeSwarmingShips = 0;

        aIDataStore = Singleton<AIDataStore>.Instance;
        swarmingSpawningDelay = aIDataStore.GetSwarmingSpawningDelay();
        spawningBossPercent = aIDataStore.GetSwarmingBossPercent();

        spawningRadius = aIDataStore.GetSwarmSpawningRadius();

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

    private bool isBossActive = default;
    public void BossActivated()
    {
        isBossActive = true;
    }

    public void BossDectivated()
    {
        isBossActive = false;
    }

    /// <summary>
    /// The boss scaling applies to the target before active ships are subtracted. A target of 20
    /// with a boss percent of 0.5 becomes 10, and with 7 active, 3 are spawned.
    /// </summary>
    public void CalculateSpawningUnits()
    {
        int count = aIDataStore.SwarmingUnitsNumber;

        if (isBossActive) count = (int)(count * spawningBossPercent);

        int spawningCount = count - activeSwarmingShips;
        if (spawningCount > 0)
            SpawnUnits(spawningCount);
    }

    public void SpawnUnits(int count)
    {
        if (isActivated == false) return;

        if (isSpawning == false) return;

        for (int i = 0; i < count; i++)
        {
            // Counted as active when scheduled, not when it appears, so repeat calls during the
            // delay do not request the same units again.
            activeSwarmingShips++;
            // Activation and pause state were checked above, so a unit already scheduled still
            // appears if the spawner is paused during the delay.
            Invoke("SpawnNewUnit", swarmingSpawningDelay);
        }
    }

    public void SpawnNewUnit()
    {
        GameObject enemyObject = MasterPool.Get(aIDataStore.GetAISwarming());

        AIUnitController unitController = enemyObject.GetComponent<AIUnitController>();

        if (spawningPointsList.Count == 0)
        {
            ObjectSystem.SetOnRandomEdgePos(enemyObject.transform, targetTransform, spawningRadius);
        }
        else
        {
            // Random.Range on ints excludes the upper bound, so any listed point can be chosen.
            enemyObject.transform.position = spawningPointsList[Random.Range(0, spawningPointsList.Count)].position;
        }

        // The faction is set before BuildUnit so the build sees it.
        unitController.SetAIFaction(swarmAIFaction);
        unitController.BuildUnit();

        // AIFollowingUnit instances are not turned toward the anchor at spawn.
        if (!(unitController is AIFollowingUnit))
        {
            ObjectSystem.RotateAt(enemyObject.transform, targetTransform);
        }

        // Units that carry their own AISpawner get the same target.
        unitController.GetComponent<AISpawner>()?.SetTarget(targetTransform);

        unitController.SetOnDestroyAction(SwarmingShipDestroyed);

        if (gameMissionManager.IsMissionEndless())
        {
            float heat = gameMissionManager.GetMissionEndlessSpeedHeat();

            // Zero or negative heat leaves engine power unchanged. This is the final step, so the
            // early return skips nothing else.
            if (heat <= 0) return;

            AIUnitMovement aIUnitMovement = enemyObject.GetComponent<AIUnitMovement>();

            if (aIUnitMovement != null)
            {
                aIUnitMovement.AddEnginePowerPercent(heat);
            }
        }
    }

    private void SwarmingShipDestroyed()
    {
        activeSwarmingShips--;

        CalculateSpawningUnits();
    }

    /// <summary>
    /// Copies the list, so later changes to the caller's list do not affect spawning.
    /// </summary>
    public void SetSpawningPoints(List<Transform> spawningPoints)
    {
        spawningPointsList = new List<Transform>(spawningPoints);
    }
}
