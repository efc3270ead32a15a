/*
 * Builds a rotating ring of pooled station parts around this object, spreads their detection over
 * pooled radars, and takes the station down as parts are destroyed. BuildStation must run first,
 * because it stores the mission manager and detection type that SpawnParts, SpawnPart and
 * CreateNewRadar read. Each part gets PartDestroyed as its callback. That callback swaps the part
 * for a disabled sprite and returns a radar to the pool once no part uses it. After the last part
 * it replaces the centre sprite, stops rotation and fires the destroy action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIMissionStation : MonoBehaviour
{
    [SerializeField] private float stationRange = 3.25f;

    [Space]
    [Header("Radar Values")]
    private DetectionType targetDetectionType = DetectionType.Player;
    [SerializeField] private float radarRange = 10f;
    [SerializeField] private int stationPartsPerRadar = 10;

    /// <summary>
    /// One part is spawned per entry. The number of entries also sets the angle step between parts.
    /// </summary>
    [SerializeField] private List<AIStationPart> aIStationPartsList;

    private Action onStationDestroy;
    private AIFaction aIFaction;
    private List<AIStationPartController> stationPartsList;
    private List<GameObject> stationDisabledPartsList;
    private SpriteRenderer spriteRenderer;

    private float currentAngle;

    private StationMissionManager stationMissionManager;

    /// <summary>
    /// Maps each radar to the live parts it covers, so the radar can go back to the pool once its
    /// list is empty.
    /// </summary>
    private Dictionary<RadarSystem, List<AIStationPartController>> radarSystemsCovrageDict;
    /// <summary>
    /// The radar that newly spawned parts attach to. It is replaced each time CreateNewRadar runs.
    /// </summary>
    private RadarSystem radarSystem;
    [SerializeField] private RadarConfiguration rct;
    /// <summary>
    /// Set once the current radar has been moved onto a part. CreateNewRadar clears it.
    /// </summary>
    bool isRadarCentered;
    public void BuildStation(Action OnDestroyAction, AIFaction aIFaction, StationMissionManager stationMissionManager)
    {
        this.stationMissionManager = stationMissionManager;
        this.onStationDestroy = new Action(OnDestroyAction);
        this.spriteRenderer = GetComponent<SpriteRenderer>();

        this.aIFaction = aIFaction;

        targetDetectionType = Singleton<DetectionDataStore>.Instance.GetTargetDetectionType(gameObject);

        // Runs after the manager and detection type are stored, since part sprites, part health
        // and radar setup read them.
        SpawnParts();

        GetComponent<AutoRotator>().SetIsRotating(true);
    }

    private void SpawnParts()
    {
        this.radarSystemsCovrageDict = new Dictionary<RadarSystem, List<AIStationPartController>>();
        this.stationPartsList = new List<AIStationPartController>();
        this.stationDisabledPartsList = new List<GameObject>();

        this.currentAngle = 0;

        var count = 0;
        // Created before the loop so that radarSystem and its dictionary entry exist for the first
        // SpawnPart.
        CreateNewRadar();
        foreach (AIStationPart aIStationPart in aIStationPartsList)
        {
            GameObject stationPartGO = SpawnPart(aIStationPart);
            // Float division, so with 7 parts the step is about 51.4 degrees and the ring closes
            // evenly.
            this.currentAngle += 360f / this.aIStationPartsList.Count;
            count++;
            // Every stationPartsPerRadar parts start a new radar, so with the default of 10, parts
            // 0-9 share one radar and parts 10-19 share the next; none after the last part.
            if (count >= stationPartsPerRadar && this.stationPartsList.Count < this.aIStationPartsList.Count)
            {
                count = 0;
                CreateNewRadar();
            }
            // The threshold is half of stationPartsPerRadar, using integer division. With 10, a
            // radar moves onto the fifth part of its group, so with 20 parts it lands on parts 5
            // and 15. A group with fewer parts than the half, such as 3 parts with a setting of
            // 10, never moves its radar.
            if(count >= stationPartsPerRadar/2 && !isRadarCentered)
            {
                radarSystem.transform.position = stationPartGO.transform.position;
                isRadarCentered = true;
            }
        }
    }

    private GameObject SpawnPart(AIStationPart aIStationPart)
    {
        GameObject partGO = MasterPool.GetPos(aIStationPart.prefabType, transform, Vector3.zero, default(Quaternion));
        AIStationPartController stationPart = partGO.GetComponentInChildren<AIStationPartController>();

        stationPart.GetComponent<SpriteRenderer>().sprite = this.stationMissionManager.GetStationPartSprite(aIStationPart.aIThreatLevel);
        stationPart.gameObject.layer = gameObject.layer;

        // The part sits stationRange above the pooled object's pivot, and rotating the pivot by
        // currentAngle places it on the ring. At 90 degrees the part lands left of centre.
        stationPart.transform.localPosition = Vector2.up * stationRange;
        partGO.transform.eulerAngles = new Vector3(0f, 0f, this.currentAngle);
        partGO.transform.localScale = Vector3.one;

        stationPart.SetStationPart(PartDestroyed, aIStationPart, radarSystem, aIFaction);
        stationPart.SetMaxHealth(this.stationMissionManager.GetPartHealth(aIStationPart.aIThreatLevel));

        this.stationPartsList.Add(stationPart);

        // The indexer needs the entry that CreateNewRadar added. The part joins whichever radar is
        // current.
        this.radarSystemsCovrageDict[radarSystem].Add(stationPart);

        // Returns the part itself, not its pooled parent, so the caller gets a position on the
        // ring rather than at the centre.
        return stationPart.gameObject;
    }

    public void PartDestroyed(AIStationPartController aIStationPart, Sprite sprite)
    {
        // Calls that arrive after every part is gone are ignored, so the teardown below does not
        // run again.
        if (this.stationPartsList.Count == 0)
        {

            return;
        }

        // Add destroyed Part
        GameObject destroyedPartGO = MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, aIStationPart.transform.position, aIStationPart.transform.rotation);
        destroyedPartGO.GetComponent<SpriteRenderer>().sprite = sprite;
        // Parented to the station so the wreck keeps following the station's transform.
        destroyedPartGO.transform.parent = transform;
        this.stationDisabledPartsList.Add(destroyedPartGO);

        this.stationPartsList.Remove(aIStationPart);

        // The radar key is read back from the part. Removing the last part a radar covers sends
        // that radar back to the pool.
        this.radarSystemsCovrageDict[aIStationPart.GetUnitRadarSystem()].Remove(aIStationPart);
        if (this.radarSystemsCovrageDict[aIStationPart.GetUnitRadarSystem()].Count == 0)
        {
            MasterPool.ReturnToPoolTransform(aIStationPart.GetUnitRadarSystem().gameObject, PrefabTypes.ShipSystem_Radar, false);
        }

            // Only the removal of the last part reaches this block. It swaps in the disabled
            // centre, stops rotation and then notifies the owner.
            if (this.stationPartsList.Count == 0)
        {
            SpawnStationDisabledCenter();
            GetComponent<AutoRotator>().SetIsRotating(false);
            onStationDestroy();
        }
    }

    private void SpawnStationDisabledCenter()
    {
        GameObject destroyedPartGO = MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, transform.position, transform.rotation);
        destroyedPartGO.GetComponent<SpriteRenderer>().sprite = this.spriteRenderer.sprite;
        // Order -1 draws the centre behind sprites in the same sorting layer that have order 0 or
        // above.
        destroyedPartGO.GetComponent<SpriteRenderer>().sortingOrder = -1;
        destroyedPartGO.transform.parent = transform;
        destroyedPartGO.transform.localScale = this.spriteRenderer.transform.localScale;
        stationDisabledPartsList.Add(destroyedPartGO);

        // Hiding the live sprite leaves only the disabled copy visible.
        this.spriteRenderer.enabled = false;
    }

    public int GetSurvivedPartsCount()
    {
        return this.stationPartsList.Count;
    }

    public void CreateNewRadar()
    {
        // Each new radar starts uncentred, so SpawnParts moves it onto a part from its own group.
        isRadarCentered = false;
        radarSystem = MasterPool.Get(PrefabTypes.ShipSystem_Radar, transform).GetComponent<RadarSystem>();
        radarSystem.SetRadarSystem(this.radarRange, this.targetDetectionType, null, rct, false);
        this.radarSystemsCovrageDict.Add(radarSystem, new List<AIStationPartController>());
    }
}
