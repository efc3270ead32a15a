/*
 * Data asset that pairs a boss threat level and part type with that part's list of cores.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName ="New AIBossPart",menuName = "ScriptableObjects/AI/New AIBossPart")]
public class AIBossPart : ScriptableObject
{

    public AIThreatLevel bossThreatLevel;
    public AIBossPartTypes aIBossPartType;

    public List<Core> coresList;
}
