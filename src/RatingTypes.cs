/*
 * Declares rating categories with explicit numbers; 2, 7 and 8 are unused.
 */
using UnityEngine;

public enum RatingTypes
{
    None = 0,
    Destruction = 1,
    Boss = 3,
    PartsBuilt = 4,
    TimeSurvived = 5,
    PacksOpened = 6,
    MissionCompleted = 9,
    BonusRating = 10
}
