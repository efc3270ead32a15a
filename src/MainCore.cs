/*
 * Core asset for the player's main core. It spawns the turret object of the player's chosen main
 * turret core and registers itself with the cores and player managers when built. It routes stun,
 * disable and activate to the player's turret and drone managers instead of to its own object.
 * Destroying it removes decorations, destroys every core, plays an explosion and ends the game
 * with false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Main Core", menuName = "ScriptableObjects/New Core/Main Core")]
public class MainCore : Core
{
    #region Core Functions
    public override void SpawnCoreObject(CoreController coreController)
    {
        // The spawned art comes from PlayerDataStore, not from this asset, so one main core asset
        // serves any selected turret.
        TurretCore playerMainCore = Singleton<PlayerDataStore>.Instance.GetMainTurretCore();
        coreController.SetCoreObject(Instantiate(playerMainCore.coreTurret.turretObject, coreController.transform));
    }

    public override void PreviewCore(CoreController coreController, bool showPreview = false)
    {
        return;
    }

    public override void BuildCore(CoreController coreController)
    {
        SceneSingleton<PlayerCoresManager>.Instance.SetMainCoreController(coreController);
        SceneSingleton<PlayerManager>.Instance.SetUpMainCore(coreController);
    }

    public override void DisableCoreArt(CoreController coreController)
    {

    }

    /// <summary>
    /// Stunned true disables the turret and drones together, and false reactivates them together.
    /// </summary>
    public override void StunCore(CoreController coreController, bool isStunned)
    {
        if (isStunned)
        {
            SceneSingleton<PlayerTurretManager>.Instance.DisableTurret();
            SceneSingleton<PlayerDronesManager>.Instance.DisableDrones();
        }

        else
        {
            SceneSingleton<PlayerTurretManager>.Instance.ActivateTurret();
            SceneSingleton<PlayerDronesManager>.Instance.ActivateDrones();
        }


    }

    public override void DisableCore(CoreController coreController)
    {
        SceneSingleton<PlayerTurretManager>.Instance.DisableTurret();
        SceneSingleton<PlayerDronesManager>.Instance.DisableDrones();
    }

    public override void ActivateCore(CoreController coreController)
    {
        SceneSingleton<PlayerTurretManager>.Instance.ActivateTurret();
        SceneSingleton<PlayerDronesManager>.Instance.ActivateDrones();
    }

    public override void DestroyCore(CoreController coreController)
    {
        // Scraps drop first, at this core's position, before all cores are torn down.
        base.DestroyCore(coreController);

        Singleton<PlayerDecorationManager>.Instance.RemoveAll();

        SceneSingleton<PlayerCoresManager>.Instance.DestroyAllCores();
        ParticlesSystem.PlayExplosionParticle(coreController.transform.position, 10f);
        // Ends the run only after every core has been destroyed and the explosion started.
        SceneSingleton<GameManager>.Instance.EndGame(false);
    }

    public override Sprite GetCoreSprite()
    {
        // Returns null, so callers that show core sprites must handle having no sprite.
        return null;
    }
    #endregion
}
