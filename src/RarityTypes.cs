/*
 * Declares rarity tiers numbered from 0; None comes last with value 4.
 */
using UnityEngine;

public enum RarityTypes
{
    Common,
    Rare,
    Epic,
    Legendery,
    None
}
