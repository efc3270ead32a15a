/*
 * Turret core for projectile-firing turrets. It holds radar, range, fire-rate, rotation and
 * aim-error settings plus the projectile asset. It converts rate and range through shared helpers,
 * each with an optional percent modifier.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Projectile Core", menuName = "ScriptableObjects/New Core/Projectile Core")]
public class ProjectileCore : TurretCore
{
    public RadarConfiguration radarConfiguration    = null;

    [Space]
    [Header("Turret Variables")]
    public RangeType turretRange;

    public float turretRateOfFire                   = 0f;

    public float turretRotateSpeed                  = 0f;

    public float turretErrorAngle                   = 1.5f;


    [Space]
    [Header("Projectile")]
    public Projectile coreProjectile                = null;

    #region Getters
    public float GetTurretRateOfFire(float percent = 0) => UnityEngineSystem.GetPerSecAmount(turretRateOfFire, percent);
    /// <summary>
    /// turretRange is a RangeType key that TurretsDataStore resolves to a distance before the
    /// percent is applied.
    /// </summary>
    public float GetTurretRange(float percent = 0) => UnityEngineSystem.CalcPercent(TurretsDataStore.GetTurretRange(turretRange), percent);
    #endregion

    #region Turret Functions

    public override bool CanBeHighlighted(ChipTypes ChipType)
    {
        if (!isChipable)
        {
            return false;
        }

        // Highlighting depends on the chips the projectile asset has activated, not on this core.
        if (coreProjectile.activatableChips.IsChipActivated(ChipType))
        {
            return true;
        }

        return false;
    }
    #endregion
}
