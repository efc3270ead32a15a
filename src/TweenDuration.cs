/*
 * Declares tween duration tiers, implicitly numbered from 0 for Super_Short to 5.
 */
using UnityEngine;

public enum TweenDuration
{
    Super_Short,
    Very_Short,
    Short,
    Medium,
    Long,
    Very_Long
}
