/*
 * Tracks score per rating type for one game and turns the totals into a letter grade and a list of
 * display rows. RefreshSystem must run first. It builds a dictionary with a zero entry for each
 * configured type, and AddRating, ClearRating, GetRating and IsRatingCompleted index that
 * dictionary directly. CalculateScoreRatings fills the total, the grade and the rows, and
 * GetTotalScore, GetScoreRating and GetWonMetaPoints read what it stored.
 */
using System.Collections.Generic;
using System.Linq;

public class RatingSystemManager : SceneSingleton<RatingSystemManager>
{
    private List<ScoreRatingContainer> scoreRatingsList;
    private ScoreRatingContainer scoreContainer;
    private LetterRating scoreRating;

    private Dictionary<RatingTypes, int> ratingsScoresDict;

    public List<ScoreRatingContainer> GetScoreRatingContainers()
    {
        return scoreRatingsList;
    }

    public ScoreRatingContainer GetScoreContainer()
    {
        return scoreContainer;
    }

    public int GetTotalScore()
    {
        return scoreContainer.value;
    }

    public LetterRating GetScoreRating()
    {
        return scoreRating;
    }

    public void RefreshSystem()
    {
        ratingsScoresDict = new Dictionary<RatingTypes, int>();

        foreach (RatingType type in Singleton<RatingDataStore>.Instance.GetRatingTypes())
        {
            // Dictionary.Add throws ArgumentException if RatingDataStore lists the same rating
            // type twice.
            ratingsScoresDict.Add(type.ratingType, 0);
        }
    }

    public void AddRating(RatingTypes ratingTypes, int value = -1)
    {
        // -1 means use the configured value, so an explicit -1 can never be added. It is replaced
        // by the configured value.
        if (value == -1)
        {
            value = Singleton<RatingDataStore>.Instance.GetRatingTypeValue(ratingTypes);
        }

        // A type with no dictionary entry throws KeyNotFoundException here instead of being added.
        ratingsScoresDict[ratingTypes] += value;
    }

    public void ClearRating(RatingTypes ratingTypes)
    {
        ratingsScoresDict[ratingTypes] = 0;
    }

    public int GetRating(RatingTypes ratingTypes)
    {
        return ratingsScoresDict[ratingTypes];
    }

    public bool IsRatingCompleted(RatingTypes ratingTypes)
    {
        // Any nonzero total counts as completed, including a negative one.
        return ratingsScoresDict[ratingTypes] != 0;
    }

    public int GetWonMetaPoints()
    {
        return Singleton<RatingDataStore>.Instance.GetLetterMetaPoints(scoreRating);
    }

    public void CalculateScoreRatings(bool playerWon)
    {
        // The mission manager runs before the sum is taken, so the sum reflects anything it
        // changes in the ratings.
        GameMissionManager.Instance.CalculateScoreRatings(playerWon);

        int score = ratingsScoresDict.Values.Sum();

        scoreContainer = new ScoreRatingContainer("GameOver_Score", score);
        // The letter grade is looked up from the summed score.
        scoreRating = Singleton<RatingDataStore>.Instance.GetLetterRating(score);

        scoreRatingsList = new List<ScoreRatingContainer>();

        foreach (KeyValuePair<RatingTypes, int> keyValuePair in ratingsScoresDict)
        {
            // Types with a zero total get no row, though the total above includes every type.
            if (keyValuePair.Value != 0)
            {
                ScoreRatingContainer scoreRatingContainer =
                    new ScoreRatingContainer(Singleton<RatingDataStore>.Instance.GetRatingTypeTitle(keyValuePair.Key),
                                             keyValuePair.Value);
                // Only this row's title is localized here, with the survived time appended. Other
                // rows keep the raw title from RatingDataStore.
                if (keyValuePair.Key == RatingTypes.TimeSurvived)
                {
                    // For Localization Multi string Support
                    scoreRatingContainer.title = Singleton<LocalizationSystem>.Instance.GetIDString(scoreRatingContainer.title);
                    scoreRatingContainer.title += " " + GameTimeManager.Instance.GetTimeSurvived();
                }

                scoreRatingsList.Add(scoreRatingContainer);
            }
        }
    }
}

[System.Serializable]
public class ScoreRatingContainer
{
    public string title;
    public int value;

    public ScoreRatingContainer(string title, int value)
    {
        this.title = title;
        this.value = value;
    }
}
