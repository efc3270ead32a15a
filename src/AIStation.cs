/*
 * Builds a rotating enemy station from random parts placed at its spawn points. All parts share
 * one radar. BuildStation spawns the parts and then derives a threat level from them. Each
 * destroyed part leaves a disabled sprite parented to the station. When the last part goes, the
 * radar is released, the core is replaced by a disabled copy, rotation stops, two reward packs
 * drop at a rarity set by the threat level, and the destroy callback fires. DeactivateNode tears
 * everything down without rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIStation : MonoBehaviour
{
    private Action onStationDestroy = default;
    private AIFaction aIFaction = default;
    private AIThreatLevel aIThreatLevel = default;

    [SerializeField] private List<Transform> aIStationPartSpawnPointsList = default;

    private List<AIStationPartController> stationPartsList = default;
    private List<GameObject> stationDisabledPartsList = default;
    private List<RewardPack> stationRewardPacksList = default;
    private SpriteRenderer spriteRenderer = default;

    private RadarSystem radarSystem = default;

    [Space]
    [Header("Radar Values")]
    [SerializeField] private DetectionType targetDetectionType = DetectionType.Player;
    [SerializeField] private float radarRange = 10;
    [SerializeField] private RadarConfiguration rct = null;

    /// <summary>
    /// SpawnParts has to run before GenerateStationThreatLevel, because it creates and fills the
    /// part list that the threat calculation reads.
    /// </summary>
    public void BuildStation(AIFaction aIFaction, Action OnDestroyAction)
    {
        onStationDestroy = new Action(OnDestroyAction);
        this.aIFaction = aIFaction;

        SpawnParts();

        aIThreatLevel = GenerateStationThreatLevel();

        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Singleton<AIDataStore>.Instance.GetStationCoreSprite(aIFaction);
        spriteRenderer.enabled = true;
    }

    public AIThreatLevel GetStationThreatLevel()
    {
        return aIThreatLevel;
    }

    /// <summary>
    /// Parts score 3, 2 and 1 for High, Mid and Low. Totals up to 4 give Low, up to 8 give Mid, and
    /// above that High. For example, High plus Mid plus Low scores 6, which gives Mid. A station
    /// with no parts scores 0 and is Low.
    /// </summary>
    private AIThreatLevel GenerateStationThreatLevel()
    {
        int count = 0;
        foreach (AIStationPartController part in stationPartsList)
        {
            AIThreatLevel threatLevel = part.GetPartThreatLevel();

            if (threatLevel == AIThreatLevel.High) count += 3;
            else if (threatLevel == AIThreatLevel.Mid) count += 2;
            else if (threatLevel == AIThreatLevel.Low) count += 1;
        }

        if (count <= 4)
            return AIThreatLevel.Low;

        if (count <= 8)
            return AIThreatLevel.Mid;

        return AIThreatLevel.High;
    }

    private void SpawnParts()
    {
        stationRewardPacksList = new List<RewardPack>();

        stationPartsList = new List<AIStationPartController>();

        stationDisabledPartsList = new List<GameObject>();

        // The radar is created before any part, because each part is handed this radarSystem
        // reference.
        ActivateRadar(radarRange, targetDetectionType, rct);

        radarSystem.RescaleRadar(radarRange);

        foreach (Transform sp in aIStationPartSpawnPointsList)
        {
            SpawnPart(sp);
        }

        GetComponent<AutoRotator>().SetRandomSpeed(10);
    }

    private void SpawnPart(Transform aIStationPartSpawnPoints)
    {
        AIStationPart spart = Singleton<AIDataStore>.Instance.GetAIStationPart();

        AIStationPartController spc = MasterPool.GetPos(spart.prefabType, aIStationPartSpawnPoints.transform, default, default).GetComponent<AIStationPartController>();

        spc.SetStationPart(PartDestroyed, spart, radarSystem, aIFaction);
        spc.SetStationPartSprite();
        stationPartsList.Add(spc);

        // Each part adds its own reward packs, and the final drops are chosen from this combined
        // pool.
        stationRewardPacksList.AddRange(spart.rewardPacksList);
    }

    /// <summary>
    /// Returns the radar and the disabled-part sprites to their pools and disables every remaining
    /// part. The part list ends up empty, so later PartDestroyed calls return early and no rewards
    /// drop.
    /// </summary>
    public void DeactivateNode()
    {

        if (radarSystem != null)
        {
            MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
            radarSystem = null;
        }

        foreach (GameObject disablePart in stationDisabledPartsList)
        {
            MasterPool.ReturnToPoolTransform(disablePart, PrefabTypes.AI_Part_Disabled);
            disablePart.SetActive(false);
        }
        stationDisabledPartsList.Clear();

        foreach (AIStationPartController spc in stationPartsList)
        {
            spc.DisableUnit();
        }
        stationPartsList.Clear();
    }

    public void PartDestroyed(AIStationPartController aIStationPart, Sprite sprite)
    {
        // Ignores reports once the part list is empty, such as after DeactivateNode.
        if (stationPartsList.Count == 0) return;

        //spawn dead body part
        GameObject deadPart = MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, aIStationPart.transform.position, aIStationPart.transform.rotation);
        deadPart.GetComponent<SpriteRenderer>().sprite = sprite;

        // Parented to the station so the wreck turns with it, and tracked so DeactivateNode can
        // pool it again.
        deadPart.transform.parent = transform;

        stationDisabledPartsList.Add(deadPart);

        stationPartsList.Remove(aIStationPart);

        if (stationPartsList.Count == 0)
        {
            if (radarSystem != null)
            {
                MasterPool.ReturnToPoolTransform(radarSystem.gameObject, PrefabTypes.ShipSystem_Radar);
                radarSystem = null;
            }

            SpawnStationDisabledCenter();

            GetComponent<AutoRotator>().SetRandomSpeed(0);

            // Called twice, so two packs are rolled separately from the same pool and rarity.
            SpawnRewardPacks();

            SpawnRewardPacks();

            onStationDestroy();
        }
    }

    private void SpawnStationDisabledCenter()
    {
        GameObject deadPart = MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, transform.position, transform.rotation);
        deadPart.GetComponent<SpriteRenderer>().sprite = spriteRenderer.sprite;
        // Sorting order 5 draws the disabled core over the other wreck sprites, which keep their
        // default order.
        deadPart.GetComponent<SpriteRenderer>().sortingOrder = 5;

        deadPart.transform.parent = transform;

        stationDisabledPartsList.Add(deadPart);

        spriteRenderer.enabled = false;
    }

    private void SpawnRewardPacks()
    {
        RarityTypes rarity = RarityTypes.None;

        // High maps to Legendery, Mid to Epic and Low to Rare. Any other threat value keeps None.
        switch (aIThreatLevel)
        {
            case AIThreatLevel.High:
                rarity = RarityTypes.Legendery;
                break;
            case AIThreatLevel.Mid:
                rarity = RarityTypes.Epic;
                break;
            case AIThreatLevel.Low:
                rarity = RarityTypes.Rare;
                break;
        }

        RewardPack rp = Singleton<RewardDataStore>.Instance.GetRewardPack( stationRewardPacksList, rarity);

        SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(transform.position, rp, rarity);
    }

    /// <summary>
    /// Returns any existing radar to the pool first, so a station never holds more than one.
    /// </summary>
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
