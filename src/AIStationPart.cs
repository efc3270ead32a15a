#pragma warning disable 0649

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data for a station part, such as its threat level, cores and reward packs.
/// </summary>
[CreateAssetMenu(fileName = "New AIStationPart", menuName = "ScriptableObjects/AI/New AIStationPart")]
public class AIStationPart : ScriptableObject
{
    [Space]
    public AIThreatLevel aIThreatLevel;
    public int partProbabilty = 1;
    public PrefabTypes prefabType;

    /// <summary>
    /// Each entry is matched by index to a child AICoreController, so the list order must follow
    /// the order of the cores in the prefab hierarchy.
    /// </summary>
    [Space, Header("Cores")] public List<Core> coresList;

    [Space, Header("Rewards Packs")] public RarityTypes packRarityType;
    public List<RewardPack> rewardPacksList;
}
