/*
 * Downloads the leaderboard of every mission, one mission at a time, and keeps the results for the
 * UI. For each mission the coroutine asks SteamLeaderboardManager for the data. It then waits
 * until that manager's callbacks have called both SetTopLeaderboard and SetUserLeaderboard, which
 * write into currentMissionLeaderboard. A failed download stops the coroutine, so later missions
 * are never added and the UI is not refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLeaderboardManager : Singleton<GameLeaderboardManager>
{
    List<MissionLeaderboard> MissionLeaderboardsList;

    MissionLeaderboard currentMissionLeaderboard;

    bool isTopListSet;
    bool isUserSet;

    public MissionLeaderboard GetMissionLeaderboard(Mission mission)
    {
        // Returns null when nothing is loaded yet or no leaderboard name matches the mission; the
        // first match wins.
        if (MissionLeaderboardsList != null)
        {
            foreach (MissionLeaderboard missionLeaderboard in MissionLeaderboardsList)
            {
                if (missionLeaderboard.leaderboardName == mission.MissionLeaderBoardName)
                {
                    return missionLeaderboard;
                }
            }
        }
        return null;
    }

    public void LoadAllLeaderboards()
    {
        if (Singleton<SteamLeaderboardManager>.Instance.isSteamInitialized)
        {
            StartCoroutine(LoadAllLeaderboardsCoroutine());
        }
    }

    public IEnumerator LoadAllLeaderboardsCoroutine()
    {
        List<Mission> missionList = Singleton<MissionDataStore>.Instance.GetAllMissions();

        // Replaced at the start, so lookups made during a load see only the missions already
        // finished.
        MissionLeaderboardsList = new List<MissionLeaderboard>();

        currentMissionLeaderboard = new MissionLeaderboard();

        foreach (Mission mission in missionList)
        {
            // Cleared for each mission; both callbacks must arrive while this mission's object is
            // current, since they write into it.
            isTopListSet = false;
            isUserSet = false;

            currentMissionLeaderboard = new MissionLeaderboard();
            currentMissionLeaderboard.leaderboardName = mission.MissionLeaderBoardName;
            Singleton<SteamLeaderboardManager>.Instance.GetLeaderboardDataset(mission.MissionLeaderBoardName);

            while (!isTopListSet)
            {
                yield return null;
            }
            while (!isUserSet)
            {
                yield return null;
            }

            MissionLeaderboardsList.Add(currentMissionLeaderboard);
        }

        if (SceneSingleton<GameLeaderboardUIManager>.Instance != null)
        {
            SceneSingleton<GameLeaderboardUIManager>.Instance.RefreshUI();
        }
    }

    public void SetTopLeaderboard(List<LeaderboardData> leaderboardDatas)
    {
        currentMissionLeaderboard.topLeaderboardDataList = leaderboardDatas;
        isTopListSet = true;
    }

    public void SetUserLeaderboard(LeaderboardData leaderboardData)
    {
        currentMissionLeaderboard.userLeaderboardData = leaderboardData;
        isUserSet = true;
    }

    public void LeaderBoardDownloadState(bool failed)
    {
        if (failed)
        {
            // Stops the load coroutine, leaving MissionLeaderboardsList with only the missions
            // finished before the failure.
            StopAllCoroutines();
        }
    }

    public void UploadScore(string leaderboardName, int score)
    {
        Singleton<SteamLeaderboardManager>.Instance.UploadScore(leaderboardName, score);
    }

    public bool IsUserAccount(string name)
    {
        return Singleton<SteamLeaderboardManager>.Instance.IsUserAccount(name);
    }

    public void IsNewHighScore(int currentRank)
    {
        // Passes the new global rank to the scene's GameOverMenuManager.
        FindObjectOfType<GameOverMenuManager>().SetNewRank(currentRank);
    }
}
/// <summary>
/// Results for one mission: its board name, the downloaded top rows and the local user's own row.
/// </summary>
public class MissionLeaderboard
{
    public string leaderboardName;
    public List<LeaderboardData> topLeaderboardDataList;
    public LeaderboardData userLeaderboardData;
}
