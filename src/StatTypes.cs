/*
 * Serializable stat kinds, numbered implicitly from HullDamage at 0.
 */
using UnityEngine;

[System.Serializable] public enum StatTypes
{
    HullDamage,
    ShieldDamage,
    Range,
    RateOfFire,
    PartsCount,
    DronesCount,
    LevelUp
}
