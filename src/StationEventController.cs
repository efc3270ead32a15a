/*
 * Map node for an AI station. Activation picks a faction, builds the child AIStation with
 * DestroyStation as its destroy callback, spawns guards for the station's threat level and sets up
 * the map icon. DestroyStation greys the icon, plays an explosion, counts an achievement and runs
 * the base DestroyEvent. DeactivateNode relies on ActivateNode having run, since aIStation is set
 * only there.
 */
using UnityEngine;

public class StationEventController : MapNodeEventController, IMapNode
{
    [SerializeField]
    private float explosionSize = 4f;

    private AIFaction aIFaction;
    private AIThreatLevel aIThreatLevel;
    private AIMapIconController aIMapIconController;
    private AIStation aIStation;
    private AIGuardsSpawner aIGuardsSpawner;

    private void SpawnStation()
    {
        // Random.Range(0, 100) yields 0 to 99, so 51 to 99 pick faction 1 and 0 to 50 pick faction
        // 0, a 49 to 51 split.
        aIFaction = (AIFaction)(Random.Range(0, 100) > 50 ? 1 : 0);

        aIStation = GetComponentInChildren<AIStation>();
        aIStation.BuildStation(aIFaction, DestroyStation);
        // Read after BuildStation so the guards and icon use the level of the station just built.
        aIThreatLevel = aIStation.GetStationThreatLevel();

        aIGuardsSpawner = GetComponentInChildren<AIGuardsSpawner>();
        aIGuardsSpawner?.SpawnGuards(aIFaction, aIThreatLevel);

        aIMapIconController = GetComponentInChildren<AIMapIconController>();
        aIMapIconController.SetUpAIMapIconController(Singleton<AIDataStore>.Instance.GetStationThreatLevelSprite(aIThreatLevel), Singleton<AIDataStore>.Instance.GetFactionColor(aIFaction));
    }

    public override void ActivateNode()
    {
        SpawnStation();
    }
    public override void DeactivateNode()
    {
        aIGuardsSpawner?.DisableGuards();
        aIStation.DeactivateNode();
        this.gameObject.SetActive(false);
    }

    private void DestroyStation()
    {
        // Keeps the threat-level sprite and swaps only the color to the disabled one.
        aIMapIconController.SetUpAIMapIconController(Singleton<AIDataStore>.Instance.GetStationThreatLevelSprite(aIThreatLevel), Singleton<AIDataStore>.Instance.GetDisabledColor());
        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);

        Singleton<GameAchievementsManager>.Instance?.Add_StationsDestroyed(1);

        DestroyEvent();
    }
}
