/*
 * Holds one shared store of AI lookup data and heat-weighted spawn pools.
 * SetUpMissionAIConfiguration must run first. It keeps the mission configuration, configures the
 * wave, swarm, patrol and boss spawners, then rebuilds every pool at heat 0. UpdateAIPools is then
 * called repeatedly with the current heat. On a counter it rebuilds the core, swarm, wave and
 * patrol pools and recomputes the patrol and swarm unit counts. Pools are weighted lists in which
 * each entry appears once per probability point, so a uniform random index gives a weighted pick.
 * Guard, station and boss lists are built lazily on first request.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIDataStore : Singleton<AIDataStore>
{
    [Header("Factions Colors and Sprites")]
    [SerializeField]
    public Sprite bossSprite;

#pragma warning disable 0414, 0108

    #region Factions Colors and Sprites

    /// <summary>
    /// Heat
    /// </summary>
    [SerializeField]
    public float MaxHeat = 100f;

    /// <summary>
    /// Set by SetUpMissionAIConfiguration. Every getter and refill that reads it needs that call to
    /// have happened first, otherwise the field is still null.
    /// </summary>
    private MissionAIConfiguration MAIConfig;

    #region Colors

    [Space]
    [SerializeField]
    private Color BlueColor;
    [SerializeField]
    private Color RedColor;
    [SerializeField]
    private Color GreenColor;
    [SerializeField]
    private Color aIDisabledColor;

    #endregion

    #region Sprites

    #region Threat Level

    /// <summary>
    /// Indexed by the integer value of AIThreatLevel, so entries must follow the enum order. The
    /// same holds for every per-level sprite list below.
    /// </summary>
    [Space]
    [SerializeField]
    private List<Sprite> threatsLevelSprites;

    #endregion

    #region Spawners

    [Space]
    [Header("Spawners")]
    [SerializeField]
    private List<Sprite> spawnersSpritesList;
    [SerializeField]
    private List<Sprite> stationSpawnersSpritesList;

    #endregion

    #region Guards

    /// <summary>
    /// The Federation lists are used when the faction is Blue. Every other faction, including Red
    /// and None, gets the ASVW lists. The station and scrap sprites below follow the same split.
    /// </summary>
    [Space]
    [Header("Guards")]
    [SerializeField]
    private List<Sprite> FederationGuardsLevelSprites;
    [SerializeField]
    private List<Sprite> ASVWGuardsLevelSprites;
    [SerializeField]
    private List<Sprite> GuardsThreatsLevelSprites;


    #endregion

    #region Stations

    [Space]
    [Header("Stations")]
    [SerializeField]
    private Sprite FederationStationCoreSprite;
    [SerializeField]
    private Sprite ASVWStationCoreSprite;
    [SerializeField]
    private List<Sprite> FederationStationsLevelSprites;
    [SerializeField]
    private List<Sprite> ASVWStationsLevelSprites;
    [SerializeField]
    private List<Sprite> StationsThreatsLevelSprites;

    #endregion

    #region AI Scraps

    [Space]
    [Header("AI Scraps")]
    [SerializeField]
    private List<Sprite> FederationScrapsSprites;
    [SerializeField]
    private List<Sprite> ASVWScrapsSprites;

    #endregion

    #endregion

    #endregion
    #region Timers
    [Space]
    [Header("Timers")]
    [SerializeField]
    private float spawningPauseAfterBoss;
    #endregion

    #region Update Pools
    /// <summary>
    /// Refill period counted in calls to UpdateAIPools. Because the test is strictly greater-than,
    /// a refill happens on every eleventh call after the counter is reset to 0.
    /// </summary>
    private int secondsToUpdate = 10;
    /// <summary>
    /// ResetAIPools starts this at half the period (10 / 2 = 5), so the first refresh after a reset
    /// comes on the sixth call instead of the eleventh.
    /// </summary>
    private int currentSeconds;
    #endregion

    #region Heat Spawner
    /// <summary>
    /// The same list object as in the mission configuration, handed out unchanged by
    /// GetHeatSpawnersList.
    /// </summary>
    private List<SpawnType> HeatSpawnList;
    #endregion

    #region AI Patrols
    [Space]
    [Header("Patrols")]
    private List<GameObject> currentPatrolsPool;

    #region AI Patrols Numbers
    [Space]
    [Header("Patrol Numbers")]
    [HideInInspector]
    public int PatrolUnitsNumber;
    [HideInInspector]
    public int AddedPatrolNumber = 0;

    #endregion
    #endregion

    #region AI Cores
    [Space]
    [Header("Cores")]
    [SerializeField]
    private List<CoreAIHeat> aICoreList;

    private List<Core> currentCorePool;
    #endregion

    #region AI Swarming
    [Space]
    [Header("Swarming")]
    private List<PrefabTypes> currentSwarmingPool;

    #region AI Swarming Numbers
    [Space]
    [Header("Swarming Numbers")]
    [HideInInspector]
    public int SwarmingUnitsNumber;
    [HideInInspector]
    public int AddedSwarmUnitNumber = 0;
    #endregion
    #endregion

    #region AI WaveSwarming
    [Space]
    [Header("WaveSwarm")]
    private List<PrefabTypes> currentWaveSwarmPool;

    [HideInInspector]
    public int AddedWaveUnitNumber = 0;
    #endregion

    #region Guard Values
    [Space]
    [Header("Guards")]
    [SerializeField]
    private List<AIGuardUnit> aIGuardUnitList;
    /// <summary>
    /// Weighted copy of aIGuardUnitList. It stays null until the first GetAIGuardUnit call and is
    /// kept from then on.
    /// </summary>
    private List<AIGuardUnit> probAIGuardUnitList;
    #endregion

    #region Station Values
    [Space]
    [Header("Stations")]
    [SerializeField]
    private List<AIStationPart> aIStationPartsList;
    /// <summary>
    /// Weighted copy of aIStationPartsList, built on the first GetAIStationPart call.
    /// </summary>
    private List<AIStationPart> probAIStationPartList;
    #endregion

    #region Boss Values
    [Space]
    [Header("Bosses Parts")]
    [SerializeField]
    private List<AIBossPart> aIBossPartsList;
    /// <summary>
    /// Boss parts grouped by their threat level, built on the first GetAIBossPart call or by
    /// calling BuildAIBossPartsDict.
    /// </summary>
    private Dictionary<AIThreatLevel, List<AIBossPart>> aIBossPartsDict;
    #endregion

    public static float GetAIShakeAmount()
    {
        return 0.02f;
    }
    /// <summary>
    /// The configuration and heat spawner list must be stored before ResetAIPools, which reads the
    /// configuration's lists and min/max values. Each spawner gets its faction (the patrol spawner
    /// gets none here) and its active and targeting flags before the pools are filled.
    /// </summary>
    public void SetUpMissionAIConfiguration(MissionAIConfiguration MAIConfig)
    {
        this.MAIConfig = MAIConfig;

        HeatSpawnList = MAIConfig.HeatSpawnersList;

        SceneSingleton<AIWaveSpawner>.Instance.SetUpAIFaction(MAIConfig.AIWaveFaction);
        SceneSingleton<AIWaveSpawner>.Instance.SetUp(MAIConfig.IsAIWaveSpawnerActive, MAIConfig.IsAIWaveSpawnerPlayerTargeting);

        SceneSingleton<AISwarmingSpawner>.Instance.SetUpAIFaction(MAIConfig.AISwarmFaction);
        SceneSingleton<AISwarmingSpawner>.Instance.SetUp(MAIConfig.IsAISwarmSpawnerActive, MAIConfig.IsAISwarmSpawnerPlayerTargeting);

        SceneSingleton<AIPatrolSpawner>.Instance.SetUp(MAIConfig.IsAIPatrolSpawnerActive, MAIConfig.IsAIPatrolSpawnerPlayerTargeting);

        SceneSingleton<AIBossSpawner>.Instance.SetUpAIFaction(MAIConfig.AIBossWaveFaction);
        SceneSingleton<AIBossSpawner>.Instance.SetUp(MAIConfig.IsAIBossSpawnerPlayerTargeting);

        ResetAIPools();
    }

    public AIFaction GetSwarmAIFaction()
    {
        return MAIConfig.AISwarmFaction;
    }
    /// <summary>
    /// Blue and Red map to their own colors and None maps to the green color. Any other value falls
    /// through to white.
    /// </summary>
    public Color GetFactionColor(AIFaction aIFaction)
    {
        switch (aIFaction)
        {
            case AIFaction.Blue:
                return BlueColor;
            case AIFaction.Red:
                return RedColor;
            case AIFaction.None:
                return GreenColor;
        }
        return Color.white;
    }
    public Color GetDisabledColor()
    {
        return aIDisabledColor;
    }

    /// <summary>
    /// The level is cast to int and used as a list index. A level past the end of the list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Sprite GetThreatLevelSprite(AIThreatLevel aIThreatLevel)
    {
        return threatsLevelSprites[(int)aIThreatLevel];
    }
    /// <summary>
    /// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count - 1. The
    /// list must hold at least one sprite.
    /// </summary>
    public Sprite GetRandomSpawnerSprite()
    {
        return spawnersSpritesList[UnityEngine.Random.Range(0, spawnersSpritesList.Count)];
    }
    public Sprite GetRandomStationSpawnerSprite()
    {
        return stationSpawnersSpritesList[UnityEngine.Random.Range(0, stationSpawnersSpritesList.Count)];
    }
    public Sprite GetGuardLevelSprite(AIFaction aIFaction, AIThreatLevel aIThreatLevel)
    {
        if(aIFaction == AIFaction.Blue)
        return FederationGuardsLevelSprites[(int)aIThreatLevel];
        return ASVWGuardsLevelSprites[(int)aIThreatLevel];
    }
    public Sprite GetGuardThreatLevelSprite(AIThreatLevel aIThreatLevel)
    {
        return GuardsThreatsLevelSprites[(int)aIThreatLevel];
    }

    public Sprite GetStationCoreSprite(AIFaction aIFaction)
    {
        if (aIFaction == AIFaction.Blue)
            return FederationStationCoreSprite;
        return ASVWStationCoreSprite;
    }
    public Sprite GetStationLevelSprite(AIFaction aIFaction,AIThreatLevel aIThreatLevel)
    {
        if (aIFaction == AIFaction.Blue)
            return FederationStationsLevelSprites[(int)aIThreatLevel];
        return ASVWStationsLevelSprites[(int)aIThreatLevel];
    }
    public Sprite GetStationThreatLevelSprite(AIThreatLevel aIThreatLevel)
    {
        return StationsThreatsLevelSprites[(int)aIThreatLevel];
    }

    public List<Sprite> GetScrapSpriteList(AIFaction aIFaction)
    {
        if(aIFaction == AIFaction.Blue)
            return FederationScrapsSprites;
        return ASVWScrapsSprites;
    }

    public float GetSpawningPauseAfterBoss()
    {
        return spawningPauseAfterBoss;    
    }


    #region GetPercent
    public float GetSwarmingSpawningDelay()
    {
        return MAIConfig.SwarmingSpawningDelay;
    }
    public float GetSwarmingBossPercent()
    {
        return MAIConfig.AISwarmSpawnerBossPercent;
    }
    public float GetPatrolBossPercent()
    {
        return MAIConfig.AIPatrolSpawnerBossPercent;
    }
    public float GetWaveBossPercent()
    {
        return MAIConfig.AIWaveSpawnerBossPercent;
    }
    #endregion

    #region Get Spawning And Despawning Radius

    public float GetPatrolSpawningRadius()
    {
        return MAIConfig.PatrolSpawningRadius;
    }
    public float GetSwarmSpawningRadius()
    {
        return MAIConfig.swarmSpawningRadius;
    }
    public float GetWaveSpawningRadius()
    {
        return MAIConfig.waveSpawningRadius;
    }
    public float GetBossSpawningRadius()
    {
        return MAIConfig.bossSpawningRadius;
    }
    public float GetDeSpawningRadius()
    {
        return MAIConfig.despawningRadius;
    }
    #endregion

    /// <summary>
    /// Replaces the pools with new lists and zeroes the three added-unit counters, then fills
    /// everything at heat 0. Heat 0 selects only entries whose entry percent is 0 or less. Each
    /// refill runs before its number update, because the number updates end by asking their spawner
    /// to recalculate.
    /// </summary>
    public void ResetAIPools()
    {

        currentPatrolsPool = new List<GameObject>();
        currentSwarmingPool = new List<PrefabTypes>();
        currentWaveSwarmPool = new List<PrefabTypes>();
        currentCorePool = new List<Core>();

        AddedWaveUnitNumber = 0;
        AddedPatrolNumber = 0;
        AddedSwarmUnitNumber = 0;

        currentSeconds = secondsToUpdate / 2;

        RefillCores(0f);
        RefillSwarmings(0f); UpdateSwarmingNumbers(0f);
        RefillWaveSwarms(0f);
        RefillPatrols(0f);   UpdatePatrolNumbers(0f);

    }

    /// <summary>
    /// The heat is used as given for unit counts, but each refill caps it at 1. After a reset the
    /// counter goes 6, 7, … 11 and refreshes on the sixth call. It is then set to 0, so later
    /// refreshes come every eleventh call.
    /// </summary>
    public void UpdateAIPools(float newHeat)
    {
        currentSeconds++;
        if (currentSeconds > secondsToUpdate)
        {
            currentSeconds = 0;
            RefillCores(newHeat);
            RefillSwarmings(newHeat); UpdateSwarmingNumbers(newHeat);
            RefillWaveSwarms(newHeat);
            RefillPatrols(newHeat); UpdatePatrolNumbers(newHeat);
        }
    }

    #region Heat Spawner

    public List<SpawnType> GetHeatSpawnersList()
    {
        return HeatSpawnList;
    }

    #endregion

    #region AI Patrols

    /// <summary>
    /// A uniform pick over the weighted pool. A prefab with probability 3 next to one with
    /// probability 1 is returned three times in four. Only entries suitable at the last refill's
    /// heat are present, and the pool must not be empty.
    /// </summary>
    public GameObject GetAIPatrol()
    {

        return currentPatrolsPool[Random.Range(0, currentPatrolsPool.Count)];
    }

    /// <summary>
    /// Heat above 1 is capped so entries whose exit percent is 1 stay eligible; values below 0 pass
    /// through unchanged. Each suitable entry is added probablity times, so a probability of 0 or
    /// less adds nothing.
    /// </summary>
    private void RefillPatrols(float newHeat)
    {
        currentPatrolsPool.Clear();
        float heatPercentage = newHeat;
        if (heatPercentage > 1)
        {
            heatPercentage = 1;
        }

        foreach (PatrolAIHeat patrolAIHeat in MAIConfig.aIPatrolsList)
        {
            if (patrolAIHeat.IsHeatSuitable(heatPercentage))
            {
                for (int i = 0; i < patrolAIHeat.probablity; i++)
                {
                    currentPatrolsPool.Add(patrolAIHeat.AIPrefab);
                }
            }
        }
    }

    /// <summary>
    /// Example with heat 0.37, MaxPatrolUnits 10 and MinPatrolUnits 5: 3.7 rounds to 4, is clamped
    /// up to 5, and adding AddedPatrolNumber 2 gives 7. The added count comes after the clamp, so
    /// the total can exceed the maximum. The spawner recalculates only once the number is final.
    /// </summary>
    private void UpdatePatrolNumbers(float newHeat)
    {
        PatrolUnitsNumber = Mathf.RoundToInt(newHeat * MAIConfig.MaxPatrolUnits);
        PatrolUnitsNumber = Mathf.Clamp(PatrolUnitsNumber, MAIConfig.MinPatrolUnits, MAIConfig.MaxPatrolUnits);
        PatrolUnitsNumber += AddedPatrolNumber;

        SceneSingleton<AIPatrolSpawner>.Instance.CalculateSpawningUnits();
    }

    #endregion

    #region AI Cores

    public Core GetAICore()
    {

        return currentCorePool[Random.Range(0, currentCorePool.Count)];

    }

    /// <summary>
    /// Same heat cap and weighting as RefillPatrols, but reads the inspector list aICoreList.
    /// </summary>
    private void RefillCores(float newHeat)
    {
        currentCorePool.Clear();

        float heatPercentage = newHeat;
        if (heatPercentage > 1)
        {
            heatPercentage = 1;
        }

        foreach (CoreAIHeat coreAIHeat in aICoreList)
        {
            if (coreAIHeat.IsHeatSuitable(heatPercentage))
            {
                for (int i = 0; i < coreAIHeat.probablity; i++)
                {
                    currentCorePool.Add(coreAIHeat.aICore);
                }
            }
        }
    }

    #endregion

    #region AI Swarming
    public PrefabTypes GetAISwarming()
    {
        return currentSwarmingPool[Random.Range(0, currentSwarmingPool.Count)];
    }

    /// <summary>
    /// Same heat cap and weighting as RefillPatrols, over the configuration's aISwarmingList.
    /// </summary>
    private void RefillSwarmings(float newHeat)
    {
        currentSwarmingPool.Clear();
        float heatPercentage = newHeat;
        if (heatPercentage > 1)
        {
            heatPercentage = 1;
        }

        foreach (SwarmingAIHeat swarmingAIHeat in MAIConfig.aISwarmingList)
        {
            if (swarmingAIHeat.IsHeatSuitable(heatPercentage))
            {
                for (int i = 0; i < swarmingAIHeat.probablity; i++)
                {
                    currentSwarmingPool.Add(swarmingAIHeat.AIPrefab);
                }
            }
        }
    }

    /// <summary>
    /// Same round, clamp and add steps as UpdatePatrolNumbers, using the swarming minimum, maximum
    /// and added count.
    /// </summary>
    private void UpdateSwarmingNumbers(float newHeat)
    {
        SwarmingUnitsNumber = Mathf.RoundToInt(newHeat * MAIConfig.MaxSwarmingUnits);
        SwarmingUnitsNumber = Mathf.Clamp(SwarmingUnitsNumber, MAIConfig.MinSwarmingUnits, MAIConfig.MaxSwarmingUnits);
        SwarmingUnitsNumber += AddedSwarmUnitNumber;

        SceneSingleton<AISwarmingSpawner>.Instance.CalculateSpawningUnits();
    }

    #endregion


    #region AI Wave Spawner
    /// <summary>
    /// Reads the timer heat percent from GameHeatManager, not the heat passed to UpdateAIPools.
    /// Example with percent 0.25, MaxWaveTimer 60 and MinWaveTimer 20: 15 is clamped up to 20.
    /// </summary>
    public float GetNextWaveTimer()
    {
        return Mathf.Clamp(Mathf.RoundToInt(SceneSingleton<GameHeatManager>.Instance.GetTimerHeatPercent() * MAIConfig.MaxWaveTimer), MAIConfig.MinWaveTimer, MAIConfig.MaxWaveTimer);
    }

    public PrefabTypes GetAIWaveSwarm()
    {
        return currentWaveSwarmPool[Random.Range(0, currentWaveSwarmPool.Count)];
    }

    /// <summary>
    /// Same heat cap and weighting as RefillPatrols, over aIWaveSwarmList, which also uses
    /// SwarmingAIHeat entries.
    /// </summary>
    private void RefillWaveSwarms(float newHeat)
    {
        currentWaveSwarmPool.Clear();
        float heatPercentage = newHeat;
        if (heatPercentage > 1)
        {
            heatPercentage = 1;
        }

        foreach (SwarmingAIHeat swarmingAIHeat in MAIConfig.aIWaveSwarmList)
        {
            if (swarmingAIHeat.IsHeatSuitable(heatPercentage))
            {
                for (int i = 0; i < swarmingAIHeat.probablity; i++)
                {
                    currentWaveSwarmPool.Add(swarmingAIHeat.AIPrefab);
                }
            }
        }
    }

    /// <summary>
    /// Example with timer percent 0.8, MaxWaveCount 5, MinWaveCount 1 and AddedWaveUnitNumber 1: 4
    /// stays within range, and adding 1 gives 5. The added count comes after the clamp.
    /// </summary>
    public int GetWaveCount()
    {
        return Mathf.Clamp(Mathf.RoundToInt(SceneSingleton<GameHeatManager>.Instance.GetTimerHeatPercent () * MAIConfig.MaxWaveCount), MAIConfig.MinWaveCount, MAIConfig.MaxWaveCount) + AddedWaveUnitNumber;
    }
    #endregion

    #region Guards

    /// <summary>
    /// Each guard appears unitProbabilty times. The list is built only when null, so later changes
    /// to aIGuardUnitList are not reflected.
    /// </summary>
    private void BuildGuardsList()
    {
        probAIGuardUnitList = new List<AIGuardUnit>();
        foreach (AIGuardUnit aIGuardUnit in aIGuardUnitList)
        {
            for (int i = 0; i < aIGuardUnit.unitProbabilty; i++)
            {
                probAIGuardUnitList.Add(aIGuardUnit);
            }
        }
    }

    public AIGuardUnit GetAIGuardUnit()
    {
        if (probAIGuardUnitList == null)
        {
            BuildGuardsList();
        }
        return probAIGuardUnitList[Random.Range(0, probAIGuardUnitList.Count)];
    }
    #endregion

    #region Station
    private void BuildAIStationPartList()
    {
        probAIStationPartList = new List<AIStationPart>();
        foreach (AIStationPart aIStationPart in aIStationPartsList)
        {
            for (int i = 0; i < aIStationPart.partProbabilty; i++)
            {
                probAIStationPartList.Add(aIStationPart);
            }
        }

    }

    /// <summary>
    /// Builds the weighted list on first use. Each part appears partProbabilty times, and the list
    /// is never rebuilt afterward.
    /// </summary>
    public AIStationPart GetAIStationPart()
    {
        if (probAIStationPartList == null)
        {
            BuildAIStationPartList();
        }

        return probAIStationPartList[Random.Range(0, probAIStationPartList.Count)];
    }
    #endregion

    #region Boss
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException when no part has the requested level. The
    /// filtered list must also contain at least one part of the requested type.
    /// </summary>
    public AIBossPart GetAIBossPart(AIThreatLevel aIThreatLevel, AIBossPartTypes aIBossPartType)
    {
        if(aIBossPartsDict == null)
        {
            BuildAIBossPartsDict();
        }
        List<AIBossPart> checkList = new List<AIBossPart>();
        foreach(AIBossPart aIBossPart in aIBossPartsDict[aIThreatLevel])
        {
            if(aIBossPart.aIBossPartType == aIBossPartType)
            {
                checkList.Add(aIBossPart);
            }
        }
        return checkList[Random.Range(0, checkList.Count)];
    }

    /// <summary>
    /// Rebuilds from scratch on every call. Within each level, parts keep their inspector order.
    /// </summary>
    public void BuildAIBossPartsDict()
    {
        aIBossPartsDict = new Dictionary<AIThreatLevel, List<AIBossPart>>();
        foreach(AIBossPart aIBossPart in aIBossPartsList)
        {
            if (!aIBossPartsDict.ContainsKey(aIBossPart.bossThreatLevel))
            {
                aIBossPartsDict.Add(aIBossPart.bossThreatLevel, new List<AIBossPart>());
            }
            aIBossPartsDict[aIBossPart.bossThreatLevel].Add(aIBossPart);
        }
    }
    #endregion

#pragma warning restore 0414 , 0108

}

#region AI Parts classes

/// <summary>
/// Inspector entry pairing a prefab with a heat window and an integer weight used by the weighted
/// pools.
/// </summary>
[System.Serializable]
public class PatrolAIHeat
{
    public GameObject AIPrefab;
    [Range(0, 1f)]
    public float entryHeatPercent;
    [Range(0, 1f)]
    public float exitHeatPercent;
    public int probablity;

    /// <summary>
    /// The window is inclusive at both ends. With entry 0.2 and exit 0.6, a heat of 0.6 matches but
    /// 0.61 does not. An entry percent above the exit percent never matches. The two classes below
    /// use the same rule.
    /// </summary>
    public bool IsHeatSuitable(float heatPercentage)
    {
        return entryHeatPercent <= heatPercentage && exitHeatPercent >= heatPercentage;
    }
}

[System.Serializable]
public class SwarmingAIHeat
{
    public PrefabTypes AIPrefab;
    [Range(0, 1f)]
    public float entryHeatPercent;
    [Range(0, 1f)]
    public float exitHeatPercent;
    public int probablity;

    public bool IsHeatSuitable(float heatPercentage)
    {
        return entryHeatPercent <= heatPercentage && exitHeatPercent >= heatPercentage;
    }
}

[System.Serializable]
public class CoreAIHeat
{
    public Core aICore;
    [Range(0, 1f)]
    public float entryHeatPercent;
    [Range(0, 1f)]
    public float exitHeatPercent;
    public int probablity;

    public bool IsHeatSuitable(float heatPercentage)
    {
        return entryHeatPercent <= heatPercentage && exitHeatPercent >= heatPercentage;
    }
}


/// <summary>
/// Plain data handed out through GetHeatSpawnersList; nothing in this class reads its fields.
/// </summary>
[System.Serializable]
public class SpawnType
{
    public List<PrefabTypes> SpawnObjectsList;
    public int maxSpawnCount;
    public float timeBetweenSpawns;
    [Range(0, 1)]
    public float selectHeatPercent;
}

#endregion
