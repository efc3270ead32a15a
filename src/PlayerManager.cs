/*
 * Prepares the player ship. Reset sets up the radar, the boost controller, movement and the size
 * limits in that order, then spawns the centre core. SetUpMainCore attaches the main turret,
 * health and drones to the core it is given. The class also keeps the ship size and hands out the
 * ship's transform.
 */
using UnityEngine;

public class PlayerManager : SceneSingleton<PlayerManager>
{
    private Transform playerTransform;
    private float ShipSize;

    void Start()
    {
        playerTransform = transform;
    }
    public void Reset()
    {
        PlayerCenterRadar.Instance.ActivateRadar();
        PlayerEngineBoostController.Instance.Setup();
        PlayerMovement.Instance.Setup();
        PlayerBuildingManager.Instance.SetShipSizeLimits();

        // spawn the starter core
        PlayerBuildingManager.Instance.SpawnShipCenterPiece(PlayerDataStore.Instance.HQCore);

        // The offset moves the ship along x only.
        if (GameMissionManager.Instance.IsOffsetPlayer())
        {
            playerTransform.position = new Vector2(GameMissionManager.Instance.GetPlayerOffset(), 0);
        }
    }


    public void SetUpMainCore(CoreController mainCoreController)
    {
        // Doubles the current size on every call, so calling it twice on the same core doubles it
        // again.
        mainCoreController.GetComponent<BoxCollider2D>().size *= 2;

        PlayerTurretManager.Instance.BuildPlayerTurret(mainCoreController, PlayerDataStore.Instance.GetMainTurretCore());
        PlayerCoresManager.Instance.RefreshMainCoreHealth();
        PlayerDronesManager.Instance.BuildDrones();
        // The drone controller is parented to the main core, so it moves with that core.
        PlayerDronesManager.Instance.SetMainParent(mainCoreController.transform);
    }

    public void SetShipSize(int size)
    {
        ShipSize = size;
    }


    /// <summary>
    /// Cached lazily in case another script asks for it before Start runs.
    /// </summary>
    public Transform GetPlayerTransform()
    {
        if (playerTransform == null)
        {
            playerTransform = transform;
        }
        return playerTransform;
    }
    public float GetPlayerShipSize()
    {
        return ShipSize;
    }
    public DetectionType GetPlayerDetectionType()
    {
        return DetectionType.Player;
    }
}
