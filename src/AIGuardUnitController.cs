/*
 * Guard unit set up by a spawner through SetGuard. It builds the unit, stores its data and spawn
 * point, and builds cores from the guard asset. It then overrides the radar, takes faction and
 * threat level, sets the ship and map icon sprites and applies range 0.25. On destruction it
 * reports to the spawner with its spawn point and returns itself to the pool.
 */
using UnityEngine;


[RequireComponent( typeof( AIMapIconController ) )]
public class AIGuardUnitController : AIUnitController
{
    [Space][Header("Guard Data")]
    private AIGuardsSpawner aIGuardsSpawner;

    private AIGuardUnit aIGuardUnit;
    private Transform spawnPoint;




    public void SetGuard(AIGuardsSpawner aIGuardsSpawner, Transform spawnPoint,AIGuardUnit aIGuardUnit,AIFaction aIFaction, RadarSystem radarSystem)
    {
        BuildUnit();
        this.aIGuardUnit = aIGuardUnit;
        this.spawnPoint = spawnPoint;
        // SetCores reads aIGuardUnit, so the asset must be assigned first.
        SetCores();
        OverrideRadar(radarSystem);
        this.aIFaction = aIFaction;
        aIThreatLevel = aIGuardUnit.aIThreatLevel;
        // The sprite lookups use aIFaction and aIThreatLevel, so both are set before this call.
        SetGuardSprite();
        this.aIGuardsSpawner = aIGuardsSpawner;

        UpdateRange(0.25f);
    }

    private void SetGuardSprite()
    {
        //Set Sprite Actual Ship
        GetComponent<SpriteRenderer>().sprite = Singleton<AIDataStore>.Instance.GetGuardLevelSprite(aIFaction, aIThreatLevel);

        //Set Map Icon Sprite & Color
        GetComponent<AIMapIconController>()
            .SetUpAIMapIconController( Singleton<AIDataStore>.Instance.GetGuardThreatLevelSprite( aIThreatLevel ),
                                       Singleton<AIDataStore>.Instance.GetFactionColor( aIFaction ));
    }

    private void SetCores()
    {
        // A mismatch is only logged; extra cores in the data are left out.
        if ( aIGuardUnit.coresList.Count != aICoreControllersList.Count )
        {
            Debug.LogError("AI Spawn Point Cores Count does not match the Guard Level");
        }

        for( int i = 0; i < aIGuardUnit.coresList.Count && i < aICoreControllersList.Count; i++ )
        {
            aICoreControllersList[i].BuildCore( aIGuardUnit.coresList[i] );
        }
    }

    public override void DestroyUnit()
    {
        // The spawner is told before base destruction and the pool return.
        aIGuardsSpawner.GuardDestroyed(this,spawnPoint);
        base.DestroyUnit();
        DisableUnit();
    }

    public void DisableUnit()
    {
        ClearRadar();
        // The guard goes back to the pool under its asset's prefab type instead of being
        // destroyed.
        MasterPool.ReturnToPoolTransform(gameObject,aIGuardUnit.prefabType, false);
    }
}
