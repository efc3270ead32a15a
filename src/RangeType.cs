/*
 * MidShort is declared last, so its implicit value is 5, after superLong.
 */
using UnityEngine;

public enum RangeType
{
    Short,
    Medium,
    Long,
    veryLong,
    superLong,
    MidShort
}
