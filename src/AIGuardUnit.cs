/*
 * Data asset for a guard unit: its pooled prefab type, threat level, cores and an integer
 * unitProbabilty that defaults to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "New AIGuardUnit", menuName = "ScriptableObjects/AI/New AIGuardUnit" )]
public class AIGuardUnit : ScriptableObject
{
    public PrefabTypes prefabType;
    public AIThreatLevel aIThreatLevel;
    public List<Core> coresList;
    public int unitProbabilty = 1;
}
