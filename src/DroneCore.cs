/*
 * Turret core that carries a drone asset. It formats its title around the drone's title and
 * highlights for chips the drone's container has activated. On enemy-targeting builds and on
 * destruction it adds or removes DroneCount from the dronesCount achievement tally.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New Drone Core", menuName = "ScriptableObjects/New Core/Drone")]
public class DroneCore : TurretCore
{
    public Drone coreDrone                  = null;
    public int DroneCount                   = 4;

    public int maxDronesCount               = 5;

    #region Getters
    /// <summary>
    /// The localized string is a format pattern, with {0} replaced by the drone's title.
    /// </summary>
    public override string GetCoreTitle() { return string.Format(Singleton<LocalizationSystem>.Instance.GetIDString(coreNameID), coreDrone.GetDroneTitle()); }
    #endregion

    public override void BuildCore(CoreController coreController)
    {
        base.BuildCore(coreController);

        // The turret is built by the base call before the tally rises by the whole drone count.
        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.dronesCount, DroneCount);
        }
    }

    public override void DestroyCore(CoreController coreController)
    {
        base.DestroyCore(coreController);

        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            // Subtracts the same DroneCount added in BuildCore, keeping the tally balanced as long
            // as the field is unchanged.
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.dronesCount, -DroneCount);
        }
    }

    public override bool CanBeHighlighted(ChipTypes ChipType)
    {
        if (!isChipable)
        {
            return false;
        }

        if (coreDrone.GetCoreChipsContainer().IsChipActivated(ChipType))
        {
            return true;
        }

        return false;
    }
}
