/*
 * Keeps two radar systems taken from the shared pool and parented to this object, one set to find
 * enemies and one to find player units, both using the static player detection range.
 * ActivateRadar must run before the other methods, because they dereference the fields it fills.
 * PlayerCoresManager calls UpdateRadars after each core is added or removed.
 */
using UnityEngine;

public class PlayerCenterRadar : SceneSingleton<PlayerCenterRadar>
{
    private RadarSystem enemyRadarSystem;

    private RadarSystem playerRadarSystem;

    public void ActivateRadar()
    {
        float playerDetectionRange = PlayerDataStore.GetPlayerDetectionRange();

        enemyRadarSystem = MasterPool.Get(PrefabTypes.ShipSystem_Radar, transform).GetComponent<RadarSystem>();
        // Both radars get the same range from PlayerDataStore.GetPlayerDetectionRange, so changing
        // that static value affects enemy and player detection alike.
        enemyRadarSystem.SetRadarSystem(playerDetectionRange, DetectionType.Enemy, null, null, false);

        playerRadarSystem = MasterPool.Get(PrefabTypes.ShipSystem_Radar, transform).GetComponent<RadarSystem>();
        playerRadarSystem.SetRadarSystem(playerDetectionRange, DetectionType.Player, null, null, false);
    }

    public void UpdateRadars()
    {
        // Turning the object off and on makes Unity fire its disable and enable callbacks, so any
        // setup RadarSystem does there runs again.
        enemyRadarSystem.gameObject.SetActive(false);
        enemyRadarSystem.gameObject.SetActive(true);

        playerRadarSystem.gameObject.SetActive(false);
        playerRadarSystem.gameObject.SetActive(true);
    }

    public RadarSystem GetRadarSystem(DetectionType targetDetectionType)
    {
        if (targetDetectionType == DetectionType.Player)
        {
            return playerRadarSystem;
        }

        // Any type other than Player, including Enemy, falls back to the enemy radar.
        return enemyRadarSystem;
    }

    public Transform GetTarget(Transform pos, RadarConfiguration rct, DetectionType targetDetectionType, Transform ignoreTarget = null, float range = -1)
    {
        if (targetDetectionType == DetectionType.Player)
        {
            // The transform position is cast to Vector2, so its z value is ignored; the default
            // range of -1 is passed through unchanged.
            return playerRadarSystem.GetTarget((Vector2)pos.position, rct, ignoreTarget, range);
        }

        if (targetDetectionType == DetectionType.Enemy)
        {
            return enemyRadarSystem.GetTarget((Vector2)pos.position, rct, ignoreTarget, range);
        }

        // Unlike GetRadarSystem, a type that is neither Player nor Enemy yields null here rather
        // than the enemy radar.
        return null;
    }
}
