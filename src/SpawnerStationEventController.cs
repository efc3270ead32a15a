/*
 * Map node that owns one pooled spawner station and, after it is destroyed, a disabled wreck in
 * its place. ActivateNode clears anything left over, spawns red guards, takes a station from the
 * pool, initialises it and paints the map icon red. When the station's destroy callback reaches
 * DestroyEvent, the wreck copies the station's sprite, the icon turns to the disabled color, an
 * achievement counter rises and the station goes back to the pool. DeactivateNode returns whatever
 * is still out, disables the guards and hides the node.
 */
using UnityEngine;

public class SpawnerStationEventController : MapNodeEventController,IMapNode
{
    private GameObject StationSpawnerObject;
    private GameObject disabledPart;

    [SerializeField] private SpriteRenderer MapIcon;
    [Space]
    [Header("Event Classes")]
    [SerializeField] private AIGuardsSpawner aIGuardsSpawner;

    public override void ActivateNode()
    {
        // Clears objects from an earlier activation, so that a repeat activation does not leave a
        // second wreck or station out of the pool.
        if(disabledPart != null)
        {
            MasterPool.ReturnToPoolTransform(disabledPart, PrefabTypes.AI_Part_Disabled,false);
            disabledPart = null;
        }
        if(StationSpawnerObject != null)
        {
            MasterPool.ReturnToPoolTransform(StationSpawnerObject, PrefabTypes.SpawnerStation,false);
            StationSpawnerObject = null;
        }
        aIGuardsSpawner?.SpawnGuards(AIFaction.Red, Random.Range(0.5f, 1f));
        StationSpawnerObject = MasterPool.GetPos(PrefabTypes.SpawnerStation, transform);
        // SpawnStation is needed on each pooled copy to reset its health, callbacks and sprite.
        StationSpawnerObject.GetComponent<SpawnerStation>().SpawnStation();
        MapIcon.color = Singleton<AIDataStore>.Instance.GetFactionColor(AIFaction.Red);
    }

    public override void DeactivateNode()
    {
        if(StationSpawnerObject != null)
        {
            MasterPool.ReturnToPoolTransform(StationSpawnerObject, PrefabTypes.SpawnerStation, false);
            StationSpawnerObject = null;
        }
        if(disabledPart != null)
        {
            MasterPool.ReturnToPoolTransform(disabledPart, PrefabTypes.AI_Part_Disabled, false);
            disabledPart = null;
        }
        aIGuardsSpawner?.DisableGuards();
        this.gameObject.SetActive(false);
    }

    public override void DestroyEvent()
    {
        base.DestroyEvent();
        // Must run while StationSpawnerObject is still set, because the wreck copies that object's
        // sprite before the station goes back to the pool.
        SpawnStationDisabled();
        MapIcon.color = Singleton<AIDataStore>.Instance.GetDisabledColor();
        // The ?. skips the counter when there is no achievements manager instance.
        Singleton<GameAchievementsManager>.Instance?.Add_StationsDestroyed(1);
        MasterPool.ReturnToPoolTransform(StationSpawnerObject, PrefabTypes.SpawnerStation, false);
        StationSpawnerObject = null;
    }

    private void SpawnStationDisabled()
    {
        disabledPart = MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, transform.position, transform.rotation);
        // The wreck takes the station's sprite so it matches the randomly chosen station look.
        disabledPart.GetComponent<SpriteRenderer>().sprite = StationSpawnerObject.GetComponent<SpriteRenderer>().sprite;
        disabledPart.GetComponent<SpriteRenderer>().sortingOrder = 5;
        // Parented to the node so it sits at the node's transform until DeactivateNode or the next
        // ActivateNode returns it.
        disabledPart.transform.parent = transform;
    }
}
