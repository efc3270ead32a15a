/*
 * Picks the target nearest to the radar position. SetUpConfiguration resets the running minimum
 * distance before each GetTarget scan, and a target passes only when it is strictly closer than
 * every earlier one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Closet Target Radar Configuration")]

public class ClosetTargetRadarConfiguration : RadarConfiguration
{
    private float minDistance;

    public override void SetUpConfiguration()
    {
        // A target 9999 units or more from the radar position never passes this test.
        minDistance = 9999;
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        float dis = Vector2.Distance(radarPos, target.position);

        if (dis < minDistance)
        {
            minDistance = dis;
            return true;
        }

        return false;
    }
}
