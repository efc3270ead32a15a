/*
 * Chooses a target at random instead of scanning for a best value. Its GetTarget override never
 * calls SetUpConfiguration or RunConfigurationTargetTest, and both exist only to satisfy the
 * abstract base.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Random Radar Configuration")]
public class RandomRadarConfiguration : RadarConfiguration
{
    /// <summary>
    /// Picks at random among the targets that FilterTargetList keeps: live shields first when
    /// preferred, within range.
    /// </summary>
    public override Transform GetTarget(List<Transform> targetsList,
                                        Vector2 radarPos = default(Vector2),
                                        float range = -1)
    {
        // Returning early on an empty list skips filtering.
        if (targetsList.Count == 0)
        {
            return null;
        }

        targetsList = FilterTargetList(targetsList, radarPos, range);

        if (targetsList.Count == 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes its upper bound, so a list of 3 gives
        // index 0, 1 or 2 with equal chance.
        return targetsList[Random.Range(0, targetsList.Count)];
    }

    public override void SetUpConfiguration()
    {
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        return true;
    }
}
