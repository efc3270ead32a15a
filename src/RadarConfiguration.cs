/*
 * Base for the target-choosing rules. GetTarget filters the list, calls SetUpConfiguration to
 * reset the subclass's running best value, then runs RunConfigurationTargetTest on each remaining
 * target in order and keeps the last one that passed. Filtering drops null and inactive entries,
 * optionally narrows the list to live shields, then optionally to a range. Subclasses keep their
 * scan state in fields, so each scan must begin with SetUpConfiguration.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class RadarConfiguration : ScriptableObject
{
    public bool priortizeShield = true;

    public abstract void SetUpConfiguration();

    public abstract bool RunConfigurationTargetTest(Transform target, Vector2 radarPos);

    /// <summary>
    /// An object counts as a shield by its tag. It must also have a ShieldController that is not
    /// destroyed.
    /// </summary>
    public List<Transform> GetShieldedTargets(List<Transform> targetsList)
    {
        List<Transform> shieldList = new List<Transform>();

        foreach (Transform t in targetsList)
        {
            if (Singleton<DetectionDataStore>.Instance.IsShieldLayer(t.gameObject) &&
                !t.GetComponent<ShieldController>().IsShieldDestroyed())
            {
                shieldList.Add(t);
            }
        }

        //If There Is No Shield Return Full Target List
        if (shieldList.Count == 0)
        {
            return targetsList;
        }

        return shieldList;
    }

    /// <summary>
    /// Distance is measured in 2D and the comparison is strict, so a target exactly at range is
    /// left out.
    /// </summary>
    public List<Transform> GetRangeTargets(List<Transform> targetsList, Vector2 radarPos, float range)
    {
        List<Transform> rangeTargetList = new List<Transform>();

        foreach (Transform t in targetsList)
        {
            if (Vector2.Distance(t.position, radarPos) < range)
            {
                rangeTargetList.Add(t);
            }
        }

        return rangeTargetList;
    }

    protected List<Transform> FilterTargetList(List<Transform> targetsList,
                                               Vector2 radarPos = default(Vector2),
                                               float range = -1f)
    {
        List<Transform> filterdTargetList = new List<Transform>();

        foreach (Transform t in targetsList)
        {
            // Destroyed objects compare equal to null in Unity. Objects under an inactive parent
            // also fail activeInHierarchy.
            if (t == null || !t.gameObject.activeInHierarchy)
            {
                continue;
            }

            filterdTargetList.Add(t);
        }

        if (filterdTargetList.Count == 0)
        {
            return filterdTargetList;
        }

        // The shield filter runs before the range filter. If a live shield is out of range while
        // other targets are in range, the shield list keeps only the shield, the range filter then
        // removes it, and the result is empty.
        if (priortizeShield)
        {
            filterdTargetList = GetShieldedTargets(filterdTargetList);
        }

        // A range of -1 is the default and means no range limit.
        if (range != -1f)
        {
            filterdTargetList = GetRangeTargets(filterdTargetList, radarPos, range);
        }

        return filterdTargetList;
    }

    public virtual Transform GetTarget(List<Transform> targetsList,
                                       Vector2 radarPos = default(Vector2),
                                       float range = -1f)
    {
        targetsList = FilterTargetList(targetsList, radarPos, range);

        Transform target = null;
        SetUpConfiguration();

        foreach (Transform t in targetsList)
        {
            if (t == null)
            {
                continue;
            }

            // A passing target replaces the earlier choice, so each subclass's strict comparison
            // decides how ties are broken.
            if (RunConfigurationTargetTest(t, radarPos))
            {
                target = t;
            }
        }

        return target;
    }
}
