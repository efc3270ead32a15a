/*
 * Holds the rating tables set in the inspector. One table gives each rating type a title and a
 * default score. The other gives letter grades with score thresholds and meta-point rewards.
 * Lookups by type scan RatingTypesList in order and fall back to a default title or 0 when the
 * type is absent. GetLetterRating relies on Start having ordered the grades from highest threshold
 * to lowest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RatingDataStore : Singleton<RatingDataStore>
{
    [SerializeField]
    private List<LetterRating> LetterRatingsList;

    [SerializeField]
    private float MetaPointsModifer = 1.5f;

    [SerializeField]
    private List<RatingType> RatingTypesList;

    [SerializeField]
    public int AIHealthToDestructionRate = 10;

    private void Start()
    {
        // Sort uses LetterRating.CompareTo, which orders by ascending scoreValue, and Reverse then
        // makes it descending. Example: thresholds 100, 50 and 0 with a score of 70 skip 100 and
        // return 50.
        LetterRatingsList.Sort();
        LetterRatingsList.Reverse();
    }

    public List<RatingType> GetRatingTypes()
    {
        return RatingTypesList;
    }

    public string GetRatingTypeTitle(RatingTypes ratingType)
    {
        foreach (RatingType type in RatingTypesList)
        {
            if (type.ratingType == ratingType)
            {
                return type.title;
            }
        }

        // This title is returned when the type has no entry in the list.
        return "Rating_Bonus";
    }

    public int GetRatingTypeValue(RatingTypes ratingType)
    {
        foreach (RatingType type in RatingTypesList)
        {
            if (type.ratingType == ratingType)
            {
                return type.ratingValue;
            }
        }

        return 0;
    }

    public LetterRating GetLetterRating(int totalScore)
    {
        foreach (LetterRating rating in LetterRatingsList)
        {
            if (rating.scoreValue <= totalScore)
            {
                return rating;
            }
        }

        // A score below every threshold gets the last entry, which is the lowest grade after
        // sorting.
        return LetterRatingsList[LetterRatingsList.Count - 1];
    }

    public int GetLetterMetaPoints(LetterRating letterRating)
    {
        // The cast truncates, so 5 meta points with a modifier of 1.5 give 7.5, which becomes 7.
        return (int) (letterRating.metaPoints * MetaPointsModifer);
    }
}

[Serializable]
public class LetterRating : IComparable<LetterRating>
{
    public string title;
    public int scoreValue;
    public int metaPoints;

    public int CompareTo(LetterRating that)
    {
        return this.scoreValue.CompareTo(that.scoreValue);
    }
}

[Serializable]
public class RatingType
{
    public string title;
    public RatingTypes ratingType;
    public int ratingValue;
}
