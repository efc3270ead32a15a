/*
 * Sends Unity Analytics custom events for run results and main menu actions. Every public method
 * builds a name and a data dictionary, then passes them to the private CallEvent overload. Run
 * completed and run restarted read counters from the rating and heat managers. They also read the
 * persisted "runIndex" counter stored through FBPP and then advance it. The menu events only read
 * that counter and never change it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    /// <summary>
    /// Reports a finished run, including the win flag, score and meta points for its letter rating.
    /// Bosses and Packs are the accumulated rating divided by RatingDataStore's value for that
    /// type. For example, a boss rating of 300 with a type value of 100 reports 3.
    /// </summary>
    public void SendRunCompletedAnalytics(bool playerWon){
        ScoreRatingContainer scoreContainer = SceneSingleton<RatingSystemManager>.Instance.GetScoreContainer();
        LetterRating letterRating = SceneSingleton<RatingSystemManager>.Instance.GetScoreRating();


        // The index is read before sending, so the event carries the index of the run that just
        // ended. It defaults to 0 when nothing is stored yet.
        int runIndex = FBPP.GetInt("runIndex", 0);


        string eventName = "Run Completed";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Index", runIndex},
                {"isWon",playerWon},
                {"Time",SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived()},
                {"Score",scoreContainer.value},
                {"Meta", Singleton<RatingDataStore>.Instance.GetLetterMetaPoints(letterRating)},
                {"Bosses",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.Boss)/Singleton<RatingDataStore>.Instance.GetRatingTypeValue(RatingTypes.Boss)},
                {"Parts",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PartsBuilt)},
                {"Packs",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PacksOpened)/Singleton<RatingDataStore>.Instance.GetRatingTypeValue(RatingTypes.PacksOpened)}
        };
        CallEvent(eventName, eventData);
        // The counter advances only after the event is sent, so the next run reports the next
        // index. For example, 4 is sent and 5 is stored.
        runIndex++;

        FBPP.SetInt("runIndex", runIndex);
    }

    /// <summary>
    /// A restart also advances runIndex, so a restarted run uses up an index just like a completed
    /// one. Unlike a completed run, it sends no score, meta points or win flag.
    /// </summary>
    public void SendRunRestartAnalytics(){
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Run Restarted";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Index", runIndex},
                {"Time",SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived()},
                {"Bosses",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.Boss)/Singleton<RatingDataStore>.Instance.GetRatingTypeValue(RatingTypes.Boss)},
                {"Parts",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PartsBuilt)},
                {"Packs",SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.PacksOpened)/Singleton<RatingDataStore>.Instance.GetRatingTypeValue(RatingTypes.PacksOpened)}
        };
        CallEvent(eventName, eventData);

        runIndex++;

        FBPP.SetInt("runIndex", runIndex);
    }

#region Main MenuEvents
    /// <summary>
    /// This is the only event without a run index. The version and platform are sent as their enum
    /// names.
    /// </summary>
    public void CallUserRegisterEvent(GameVersion gameVersion, Platform platform)
    {

        string eventName = "BuildRegistered";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Game Version", gameVersion.ToString()},
                {"Platform", platform.ToString()}
            };
        CallEvent(eventName, eventData);

    }

    /// <summary>
    /// The counter is read without changing it. After run 4 completes, the stored value is 5, so
    /// lab events between runs carry the index of the next run.
    /// </summary>
    public void CallLabNodeUnlockedEvent(string rewardName)
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Lab Node Unlocked";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex },
                {"Reward Name", rewardName }
            };
        CallEvent(eventName, eventData);

    }
    public void CallLabHalfUnlockedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Lab Half Unlocked";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index",runIndex }
            };
        CallEvent(eventName, eventData);

    }
    public void CallLabFullyUnlockedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Lab Fully Unlocked";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex }
            };
        CallEvent(eventName, eventData);

    }

    public void CallLabFirstNodeUnlockedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Lab First Node Unlocked";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex }
            };
        CallEvent(eventName, eventData);

    }

    /// <summary>
    /// The unlocked node count comes from the caller. The options menu passes the upgrade tree's
    /// count just before the save is reset.
    /// </summary>
    public void CallResetGameButtonEvent(int TreeNodeUnlocked)
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Reset Game Button Pressed";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex },
                {"Nodes Unlocked",TreeNodeUnlocked }
            };
        CallEvent(eventName, eventData);
    }

    public void CallDiscordButtonPressedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Discord Button Pressed";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex }
            };
        CallEvent(eventName, eventData);


    }
    public void CallNewsletterButtonPressedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "Newsletter Button Pressed";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex }
            };
        CallEvent(eventName, eventData);


    }
    /// <summary>
    /// The platform is read from GameBuildManager at the moment the button is pressed.
    /// </summary>
    public void CallWishListButtonPressedEvent()
    {
        int runIndex = FBPP.GetInt("runIndex", 0);

        string eventName = "WishList Button Pressed";
        Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                {"Run Index", runIndex },
                {"Platform", Singleton<GameBuildManager>.Instance.GetPlatform().ToString() }
            };
        CallEvent(eventName, eventData);


    }

#endregion

    #region Call Events
    private void CallEvent(string eventName)
    {

            AnalyticsEvent.Custom(eventName);
            
    }

    private void CallEvent(string eventName, Dictionary<string, object> eventData)
    {
            // Every event in this class goes out through this call.
            AnalyticsEvent.Custom(eventName, eventData);
    }
    #endregion
}
