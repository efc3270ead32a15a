/*
 * Holds, as an asset, the AI setup for one mission. It covers which spawners run and whether they
 * target the player, their share once a boss spawns, and factions. It also holds spawn and despawn
 * radii, unit and timer ranges, heat-based spawner lists and map event layout.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New MissionAIConfiguration", menuName = "ScriptableObjects/Missions/New MissionAIConfiguration")]
public class MissionAIConfiguration : ScriptableObject
{
    [Space]
    [Header("Allow AI Spawners")]
    public bool IsAISwarmSpawnerActive = true;
    public bool IsAIPatrolSpawnerActive = true;
    public bool IsAIWaveSpawnerActive = true;

    [Space]
    [Header("AI Spawners targeting")]
    public bool IsAISwarmSpawnerPlayerTargeting = true;
    public bool IsAIPatrolSpawnerPlayerTargeting = true;
    public bool IsAIWaveSpawnerPlayerTargeting = true;
    public bool IsAIBossSpawnerPlayerTargeting = true;

    /// <summary>
    /// Range keeps each of these three values between 0 and 1 in the inspector.
    /// </summary>
    [Space]
    [Header("AI Spawners Percent when Boss Spawns")]
    [Range(0f, 1f)] public float AISwarmSpawnerBossPercent = 1f;
    [Range(0f, 1f)] public float AIPatrolSpawnerBossPercent = 1f;
    [Range(0f, 1f)] public float AIWaveSpawnerBossPercent = 1f;

    [Space]
    [Header("AI Factions")]
    public AIFaction AIWaveFaction = AIFaction.Red;
    public AIFaction AISwarmFaction = AIFaction.Red;
    public AIFaction AIBossWaveFaction = AIFaction.Red;

    [Space]
    [Header("Radius")]
    public float bossSpawningRadius = 50f;
    /// <summary>
    /// With the defaults, despawning happens at 75, beyond the 50 used for boss and patrol spawns
    /// and the 25 and 35 used for swarms and waves.
    /// </summary>
    public float despawningRadius = 75f;

    [Space]
    [Header("Patrols")]
    public float PatrolSpawningRadius = 50f;

    [Space]
    public int MinPatrolUnits = 2;
    public int MaxPatrolUnits = 5;

    [Space]
    [Header("Swarm")]
    public float swarmSpawningRadius = 25f;
    public float SwarmingSpawningDelay = 2f;

    [Space]
    public int MinSwarmingUnits = 2;
    public int MaxSwarmingUnits = 7;

    [Space]
    [Header("Swarm Waves")]
    public float waveSpawningRadius = 35f;

    /// <summary>
    /// Wave timer bounds form a pair, and the defaults allow 20 to 30.
    /// </summary>
    [Space]
    public float MinWaveTimer = 20f;
    public float MaxWaveTimer = 30f;

    [Space]
    public int MinWaveCount = 5;
    public int MaxWaveCount = 15;

    [Space]
    [Header("Spawners")]
    public List<SpawnType> HeatSpawnersList;
    /// <summary>
    /// The patrol, swarm and wave lists are typed by heat entry.
    /// </summary>
    public List<PatrolAIHeat> aIPatrolsList;
    public List<SwarmingAIHeat> aISwarmingList;
    public List<SwarmingAIHeat> aIWaveSwarmList;

    [Space]
    [Header("Events")]
    public int distanceBetweenNodes;
    /// <summary>
    /// Map events use this list with distanceBetweenNodes, the x and y offsets, and the flag for
    /// empty first-layer nodes.
    /// </summary>
    public List<PrefabTypes> mapEventsList;
    public int xOffset;
    public int yOffset;
    public bool emptyFirstLayerMapNodes;
}
