/*
 * Scene spawner that, while the mission target is within disToSpawn, periodically takes a random
 * pooled unit from its current list. It builds that unit with the swarm faction and turns it
 * toward the target. The unit list, cap and interval come from a SpawnType in AIDataStore,
 * reselected whenever GameHeatManager raises a heat change. activeSpawnes counts live units: it
 * goes up on spawn and down through each unit's destroy callback, and spawning pauses while it is
 * at or above maxSpawnes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AISpawner : MonoBehaviour
{
    [SerializeField]
    private float disToSpawn;
    [SerializeField]
    private bool isSpawning;
    [SerializeField]
    private bool isHeatSpawning;

    /// <summary>
    /// SelectSpawnType takes the highest-index entry whose selectHeatPercent is at most the current
    /// heat.
    /// </summary>
    private List<SpawnType> HeatSpawnList;
    [HideInInspector]
    public SpawnType currentSpawnType;

    [Space]
    [Header("Fixed Spawning")]
    [SerializeField]
    private List<PrefabTypes> prefabsTypeList;
    [Space]
    [SerializeField]
    private int maxSpawnes;
    [SerializeField]
    private int activeSpawnes;
    [SerializeField]
    public float timeBetweenSpawnes;
    private float timer;

    private Transform targetTransform;

    private AIDataStore aIDataStore;

    private AIFaction swarmAIFaction;

    #region Set Up

    public void SetUpAIFaction(AIFaction swarmAIFaction)
    {
        this.swarmAIFaction = swarmAIFaction;
    }

    private void Awake()
    {
        aIDataStore = Singleton<AIDataStore>.Instance;
        HeatSpawnList = aIDataStore.GetHeatSpawnersList();

        // Requires a SpriteRenderer on the same GameObject.
        GetComponent<SpriteRenderer>().sprite = aIDataStore.GetRandomSpawnerSprite();
        targetTransform = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();
        SetTarget(SceneSingleton<GameMissionManager>.Instance.GetMissionTarget());
        // The first spawn waits one full interval.
        timer = Time.time + timeBetweenSpawnes;

        // Awake takes the faction from AIDataStore; a later SetUpAIFaction call replaces it.
        swarmAIFaction = Singleton<AIDataStore>.Instance.GetSwarmAIFaction();

        // If the heat is below every threshold, no type is chosen and isSpawning keeps its
        // serialized value.
        SelectSpawnType(SceneSingleton<GameHeatManager>.Instance.GetTimerHeatPercent());
    }

    private void OnEnable()
    {
        // Re-enabling restarts the countdown and resubscribes to heat changes; OnDisable
        // unsubscribes.
        timer = Time.time + timeBetweenSpawnes;
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += SelectSpawnType;
    }

    private void OnDisable()
    {
        if(SceneSingleton<GameHeatManager>.Instance != null)
        {
            SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= SelectSpawnType;
        }
    }

    public void SetTarget(Transform targetTransform)
    {
        this.targetTransform = targetTransform;
    }

    /// <summary>
    /// Overrides the interval and restarts the countdown; the next heat change overwrites the
    /// interval again.
    /// </summary>
    public void ResetTimer(float timeBetweenSpawnes)
    {
        this.timeBetweenSpawnes = timeBetweenSpawnes;
        timer = Time.time + timeBetweenSpawnes;
    }

    #endregion

    /// <summary>
    /// Example: thresholds [0, 0.5, 0.8] and heat 0.6. Index 2 fails, index 1 matches, and the scan
    /// stops there.
    /// </summary>
    public void SelectSpawnType(float heat)
    {
        for (int i = HeatSpawnList.Count-1; i >= 0; i--)
        {
            if (heat >= HeatSpawnList[i].selectHeatPercent)
            {
                currentSpawnType = HeatSpawnList[i];
                SetUpSpawner(HeatSpawnList[i]);
                break;
            }
        }
    }

    #region Fixed Spawning

    private void SetUpSpawner(SpawnType spawnType)
    {
        // Copied, so this spawner's list is separate from the SpawnType's list.
        prefabsTypeList = new List<PrefabTypes>(spawnType.SpawnObjectsList);
        maxSpawnes = spawnType.maxSpawnCount;
        timeBetweenSpawnes = spawnType.timeBetweenSpawns;
        // activeSpawnes is not reset, so units already alive still count against the new cap.
        isSpawning = true;
    }

    private void FixedUpdate()
    {
        if (!isSpawning) { return; }
        if (targetTransform == null) { return; }

        float disToTarget = Vector3.Distance(this.transform.position, targetTransform.position);
        // Spawns only when the target is within disToSpawn, distance equal included.
        if(disToSpawn < disToTarget) { return; }
        // At or over the cap, also when a heat change drops maxSpawnes below activeSpawnes.
        if(activeSpawnes >= maxSpawnes) { return; }
        // A unit is due once the timer is in the past; the next one becomes due one interval
        // later.
        if(timer < Time.time)
        {
            timer = Time.time + timeBetweenSpawnes;
            SpawnUnit();
        }
    }

    private void SpawnUnit()
    {
        // Counted before spawning; prefabsTypeList must be non-empty for the random index.
        activeSpawnes++;
        GameObject newUnit = MasterPool.Get(prefabsTypeList[UnityEngine.Random.Range(0,prefabsTypeList.Count)], null);
        newUnit.transform.position = this.transform.position;
        AISwarmingUnit newUnitEntity = newUnit.GetComponent<AISwarmingUnit>();
        newUnitEntity.SetAIFaction(swarmAIFaction);
        newUnitEntity.BuildUnit();
        if(targetTransform != null)
        {
            ObjectSystem.RotateAt(newUnit.transform, targetTransform);
        }
        newUnitEntity.SetOnDestroyAction(SpawnDestroyed);
    }

    private void SpawnDestroyed()
    {
        activeSpawnes--;
    }

    #endregion
}
