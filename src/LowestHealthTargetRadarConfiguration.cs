/*
 * Picks the repairable target with the lowest GetDamagePercent value that is not already being
 * repaired. It can also skip shield-tagged objects. The running minimum restarts at 1 on each
 * scan, so only values strictly below 1 can ever win.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Lowest Health Radar Configuration")]
public class LowestHealthTargetRadarConfiguration : RadarConfiguration
{
    public bool IgnoreShields = false;
    /// <summary>
    /// The field also starts at 1, but SetUpConfiguration resets it at the start of every GetTarget
    /// scan.
    /// </summary>
    private float minHealth = 1f;

    public override void SetUpConfiguration()
    {
        minHealth = 1f;
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        // The shield check uses the object's tag through IsShieldLayer.
        if (IgnoreShields && Singleton<DetectionDataStore>.Instance.IsShieldLayer(target.gameObject))
        {
            return false;
        }

        IRepairable damageable = target.GetComponent<IRepairable>();

        if (damageable == null)
        {
            return false;
        }

        //If Already Being Repaired
        if (damageable.IsBeingRepaired())
        {
            return false;
        }

        // Example: values of 0.8, 0.5 and 0.9 in that order pass at 0.8, pass at 0.5, fail at 0.9,
        // so 0.5 is chosen.
        float healthValue = damageable.GetDamagePercent();

        if (healthValue < minHealth)
        {
            minHealth = healthValue;
            return true;
        }

        return false;
    }
}
