/*
 * Accepts every target that has an IStunnable component. GetTarget keeps the last target that
 * passes, so the result is the last stunnable target in the filtered list, or null when there is
 * none.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Stunned Target Radar Configuration")]
public class StunnedRadarConfiguration : RadarConfiguration
{
    public override void SetUpConfiguration()
    {
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        if (target.GetComponent<IStunnable>() != null)
        {
            return true;
        }

        return false;
    }
}
