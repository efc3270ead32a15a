/*
 * Adds a projectile and a fire rate to the drone asset. The fire rate goes through GetPerSecAmount
 * with an optional percent, and the chips come from the projectile's activatableChips.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Projectile Drone", menuName = "ScriptableObjects/Drones/New Projectile Drone")]
public class ProjectileDrone : Drone
{
    #region Variable
    [Header("Projectile Drone Variables")]
    public Projectile droneProjectile;
    public float droneRateOfFire;

    #endregion

    #region Data Store
    public float GetDroneRateOfFire(float percent = 0)
    {
        return UnityEngineSystem.GetPerSecAmount(droneRateOfFire, percent);
    }

    public override ChipsContainer GetCoreChipsContainer()
    {
        return droneProjectile.activatableChips;
    }
    #endregion
}
