/*
 * Spawns guard units at part of this object's spawn points and ties them to one pooled radar. It
 * tracks the guards so the radar goes back to the pool when the last guard is removed or
 * DisableGuards runs. The threat-level overload turns a level into a fill percent and passes it to
 * the percent overload. That overload sets up the radar, copies the spawn points and spawns from
 * the front of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIGuardsSpawner : MonoBehaviour
{
    [SerializeField]
    private List<Transform> AIGuardSpawnPointsList;
    [Space]
    [Header("Radar Values")]
    [SerializeField]
    private DetectionType targetDetectionType = DetectionType.Player;
    [SerializeField]
    private float radarRange = 10f;

    private List<Transform> currentAIGuardSpawnPointsList;
    private List<AIGuardUnitController> guardsList;
    private AIFaction aIFaction;

    private RadarSystem radarSystem;
    [SerializeField]
    private RadarConfiguration rct;

    /// <summary>
    /// None is replaced by a random int from 0 to 2 cast to the enum. High fills 75–100% of points,
    /// Mid 40–75% and Low 10–40%. A level matched by no case keeps percent 1, which fills every
    /// point.
    /// </summary>
    public void SpawnGuards(AIFaction aIFaction, AIThreatLevel aIThreatLevel = AIThreatLevel.None)
    {
        if (aIThreatLevel == AIThreatLevel.None)
        {
            aIThreatLevel = (AIThreatLevel)Random.Range(0, 3);
        }
        float percent = 1f;
        switch (aIThreatLevel)
        {
            case AIThreatLevel.High:
                percent = Random.Range(0.75f, 1f);
                break;
            case AIThreatLevel.Mid:
                percent = Random.Range(0.4f, 0.75f);
                break;
            case AIThreatLevel.Low:
                percent = Random.Range(0.1f, 0.4f);
                break;
        }
        SpawnGuards(aIFaction, percent);
    }

    public void SpawnGuards(AIFaction aIFaction, float percent)
    {
        this.aIFaction = aIFaction;
        if (guardsList == null)
        {
            guardsList = new List<AIGuardUnitController>();
        }

        // ActivateRadar returns any earlier radar to the pool before fetching a new one, so
        // repeated calls keep a single radar.
        ActivateRadar(radarRange, targetDetectionType, rct);
        radarSystem.RescaleRadar(radarRange);

        // A copy, so GuardDestroyed can remove points without altering the inspector list.
        currentAIGuardSpawnPointsList = new List<Transform>(AIGuardSpawnPointsList);
        // The loop runs while i is below this fractional count, which rounds up. For example, 8
        // points at 0.3 gives 2.4, which spawns 3 guards at the first three points.
        float spawningCount = currentAIGuardSpawnPointsList.Count * percent;

        for (int i = 0; i < spawningCount; i++)
        {
            SpawnGuard(currentAIGuardSpawnPointsList[i]);
        }

        // Requires an AutoRotator component on the same object.
        GetComponent<AutoRotator>().SetRandomSpeed(10f);
    }

    private void SpawnGuard(Transform aIGuardSpawnPoint)
    {
        AIGuardUnit aIGuardUnit = Singleton<AIDataStore>.Instance.GetAIGuardUnit();
        AIGuardUnitController aIGuardUnitController = MasterPool.GetPos(aIGuardUnit.prefabType, aIGuardSpawnPoint.transform).GetComponent<AIGuardUnitController>();
        aIGuardUnitController.SetGuard(this, aIGuardSpawnPoint, aIGuardUnit, aIFaction, radarSystem);
        guardsList.Add(aIGuardUnitController);

    }

    /// <summary>
    /// Does nothing when no guards are tracked. When this removal empties the list, the radar is
    /// returned to the pool.
    /// </summary>
    public void GuardDestroyed(AIGuardUnitController unit, Transform aIGuardSpawnPoint)
    {
        if (guardsList.Count == 0)
        {
            return;
        }

        guardsList.Remove(unit);
        currentAIGuardSpawnPointsList.Remove(aIGuardSpawnPoint);

        if (guardsList.Count == 0)
        {
            if (radarSystem != null)
            {
                MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
                radarSystem = null;
            }
        }
    }

    public void DisableGuards()
    {
        foreach (AIGuardUnitController aIGuardUnitController in guardsList)
        {
            aIGuardUnitController.DisableUnit();
        }
        guardsList.Clear();

        if (radarSystem != null)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
            radarSystem = null;
        }
    }
    public void ActivateRadar(float turretRange, DetectionType radarDetectionType, RadarConfiguration rct)
    {
        if (radarSystem != null)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
            radarSystem = null;
        }

        radarSystem = MasterPool.Get(PrefabTypes.ShipSystem_Radar, transform).GetComponent<RadarSystem>();
        radarSystem.SetRadarSystem(turretRange, radarDetectionType, null, rct, false);
    }
}
