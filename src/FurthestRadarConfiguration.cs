/*
 * Picks the target farthest from the radar position. SetUpConfiguration zeroes the running maximum
 * before each GetTarget scan, and a target passes only when it is strictly farther than every
 * earlier one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Furthest Target Radar Configuration")]
public class FurthestRadarConfiguration : RadarConfiguration
{
    private float maxDistance;

    public override void SetUpConfiguration()
    {
        maxDistance = 0;
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        // A target at exactly the radar position has distance 0 and never passes.
        float dis = Vector2.Distance(radarPos, target.position);

        if (dis > maxDistance)
        {
            maxDistance = dis;
            return true;
        }

        return false;
    }
}
