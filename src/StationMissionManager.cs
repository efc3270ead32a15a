/*
 * Builds and tracks a mission station made of several AIMissionStation objects. SpawnStation
 * stores the completion callback, puts each station on the layer given by stationLayer and builds
 * it with DestroyStation as its callback. It then optionally places spawners on rotating rims and
 * records the starting part count. Each destroyed station lowers stationsCount, and at zero an
 * explosion plays and the stored callback fires. Each spawner's destruction rebuilds the list of
 * live spawn points given to AISwarmingSpawner, which is paused when none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class StationMissionManager : MonoBehaviour
{
    [SerializeField] LayerMask stationLayer;

    [SerializeField] List<Sprite> stationsPartSpritesList;

    [SerializeField] List<AIMissionStation> aIStationsList;

    [Space]
    [SerializeField] List<StationPartsHealth> stationPartsHealthsList;

    /// <summary>
    /// Stations not yet destroyed; SpawnStation resets this to the list size.
    /// </summary>
    int stationsCount;
    /// <summary>
    /// Angle shared between SpawnSpawners and SpawnSpawner for the spawner being placed.
    /// </summary>
    float currentAngle;


    System.Action OnStationDestroy;

    [Space]
    [Header("Spawners")]
    [SerializeField] bool ActivateSpawners;
    [SerializeField] List<SpawnerRims> SpawnerRimsList;
    List<Transform> SpawnerTransformsList;

    [SerializeField] float explosionSize = 5;


    /// <summary>
    /// Part count at spawn time, used as the denominator in GetSurvivedPartsPercent.
    /// </summary>
    int totalPartsCount;

    /// <summary>
    /// Linear search by threat level. Returns the first matching health, or logs an error and
    /// returns 1 when the level is missing.
    /// </summary>
    public float GetPartHealth(AIThreatLevel aIThreatLevel)
    {
        foreach (StationPartsHealth stationHealth in stationPartsHealthsList)
        {
            if (stationHealth.aIThreatLevel == aIThreatLevel)
            {
                return stationHealth.partHealth;
            }
        }

        Debug.LogError(aIThreatLevel.ToString() + " station part is not in the stationPartsHealthsList");
        return 1;
    }

    public void SpawnStation(System.Action OnStationDestroy, AIFaction aIFaction)   
    {
        this.OnStationDestroy = OnStationDestroy;
        stationsCount = aIStationsList.Count;


        foreach (AIMissionStation aIMissionStation in aIStationsList)
        {
            // Converts the LayerMask to a layer number, because gameObject.layer takes an index.
            aIMissionStation.gameObject.layer = Singleton<DetectionDataStore>.Instance.GetLayerNumber(stationLayer);       

            aIMissionStation.BuildStation(DestroyStation, aIFaction, this);
        }

        if (ActivateSpawners == true)
        {
            SpawnSpawners();
        }

        // Counted after the stations are built, so it holds the parts present at spawn.
        totalPartsCount = GetSurvivedPartsCount();
    }

    void SpawnSpawners()
    {
        foreach (SpawnerRims spawnerRims in SpawnerRimsList)
        {
            // Reset for each rim, so every rim starts its spawners at 0 degrees.
            currentAngle = 0;

            for (int i = 0; i < spawnerRims.spawnerCount; i++)
            {
                SpawnSpawner(spawnerRims);

                // Spreads spawners evenly; for example, 4 spawners sit at 0, 90, 180 and 270
                // degrees.
                currentAngle += (360f / spawnerRims.spawnerCount);
            }

            spawnerRims.rimObject.GetComponent<AutoRotator>().SetIsRotating(true);
        }



        // Builds the first spawn point list once all rims are filled.
        RefreshSpawningPointsList();
    }

    public Sprite GetStationPartSprite(AIThreatLevel aIThreatLevel)
    {
        // Indexed by the threat level's enum value, so the sprite list must follow enum order.
        return stationsPartSpritesList[(int)aIThreatLevel];
    }

    void SpawnSpawner(SpawnerRims spawnerRims)
    {
        GameObject spawnerObject = MasterPool.GetPos(PrefabTypes.AI_Station_Spawner, spawnerRims.rimObject.transform);

        // Set before the parent rotation below is applied.
        spawnerObject.transform.GetChild(0).transform.localPosition = new Vector2(0, spawnerRims.spawnersYPos);
        // The child is scaled to 0.75, while the pooled root is reset to scale 1 below.
        spawnerObject.transform.GetChild(0).transform.localScale = Vector3.one * 0.75f;

        // Sets the world rotation so the spawner sits around the rim at currentAngle.
        spawnerObject.transform.eulerAngles = new Vector3(0, 0, currentAngle);

        spawnerObject.transform.localScale = Vector3.one;
        spawnerObject.GetComponentInChildren<AIUnitController>().BuildUnit();

        // Each spawner's destruction triggers a rebuild of the spawn point list.
        spawnerObject.GetComponentInChildren<AIUnitController>().SetOnDestroyAction(RefreshSpawningPointsList);
    }

    void RefreshSpawningPointsList()
    {
        if (ActivateSpawners == false)
        {
            return;
        }

        // Rebuilt from scratch, keeping only spawners whose own object is active, so destroyed
        // spawners drop out.
        SpawnerTransformsList = new List<Transform>();
        foreach (SpawnerRims spawnerRims in SpawnerRimsList)
        {
            foreach (AIUnitController spawner in spawnerRims.rimObject.GetComponentsInChildren<AIUnitController>())
            {
                if (spawner.gameObject.activeSelf == true)
                {
                    SpawnerTransformsList.Add(spawner.transform);
                }
            }
        }

        SceneSingleton<AISwarmingSpawner>.Instance.SetSpawningPoints(SpawnerTransformsList);

        // With no live spawners, the swarm spawner receives the empty list and is then paused.
        if (SpawnerTransformsList.Count == 0)
        {
            SceneSingleton<AISwarmingSpawner>.Instance.PauseSpawner();
        }

    }


    void DestroyStation()
    {
        stationsCount--;
        // Fires only on the exact change to zero; a later call would go negative and not fire
        // again.
        if (stationsCount == 0)
        {
            ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);
            OnStationDestroy();
        }
    }

    public int GetSurvivedPartsCount()
    {
        int survivedParts = 0;

        foreach (AIMissionStation station in aIStationsList)
        {
            survivedParts += station.GetSurvivedPartsCount();
        }

        return survivedParts;
    }
    
    public float GetSurvivedPartsPercent()
    {
        // Example: 30 surviving parts of 40 at spawn gives 0.75.
        return (float)GetSurvivedPartsCount() / (float)totalPartsCount;
    }
}

[System.Serializable]
public class SpawnerRims
{
    public GameObject rimObject;
    /// <summary>
    /// Number of spawners placed evenly around this rim.
    /// </summary>
    public int spawnerCount;
    /// <summary>
    /// Local Y offset of each spawner's child, set before the spawner is rotated.
    /// </summary>
    public float spawnersYPos;
}


[System.Serializable]
public class StationPartsHealth
{
    public AIThreatLevel aIThreatLevel;
    public float partHealth;
}
