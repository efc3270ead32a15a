/*
 * Handles Steam leaderboards on behalf of GameLeaderboardManager. Each request first turns the
 * board name into a handle with FindLeaderBoard, then uploads a score or downloads entries.
 * Coroutines poll flags that the CallResult callbacks set. Downloaded rows become LeaderboardData
 * and go back through SetTopLeaderboard and SetUserLeaderboard, and an upload that changes the
 * stored score reports the new rank. When Steam is up at Start, it also triggers loading all
 * leaderboards.
 */
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class SteamLeaderboardManager : Singleton<SteamLeaderboardManager>
{
    public bool isSteamInitialized;

    /// <summary>
    /// Upload and download share this handle and the two flags below, so only one FindLeaderBoard
    /// can be used at a time: each request waits for a pending find to complete before its own.
    /// </summary>
    SteamLeaderboard_t currnetLeaderboard;

    bool leaderBoardFound;
    /// <summary>
    /// Starts true so the first request does not wait for a find that never began.
    /// </summary>
    bool findLeaderboardCallCompleted = true;

    [SerializeField] int entriesToLoad = 8;
    void Start()
    {
        isSteamInitialized = SteamManager.Initialized;

        if (!isSteamInitialized) { return; }

        if (Singleton<GameLeaderboardManager>.Instance != null)
        {
            Singleton<GameLeaderboardManager>.Instance.LoadAllLeaderboards();
        }
    }

    // ---------- Leaderboard found ----------

    public void FindLeaderBoard(string leaderboardName)
    {
        // Cleared first, so a failed find leaves no handle from an earlier board.
        currnetLeaderboard = new SteamLeaderboard_t();
        // Marks the find as pending; other coroutines wait on this flag before starting their own
        // find.
        findLeaderboardCallCompleted = false;

        SteamAPICall_t steamAPICall_t = SteamUserStats.FindLeaderboard(leaderboardName);

        CallResult<LeaderboardFindResult_t>.Create().Set(steamAPICall_t, delegate (LeaderboardFindResult_t leaderboardFindResult, bool failure)
        {
            // Both the call and the lookup must succeed; m_bLeaderboardFound is 1 only when the
            // named board exists.
            if ((failure == false) && (leaderboardFindResult.m_bLeaderboardFound == 1))
            {
                currnetLeaderboard = leaderboardFindResult.m_hSteamLeaderboard;
                leaderBoardFound = true;
            }
            else
            {
                leaderBoardFound = false;
            }

            findLeaderboardCallCompleted = true;
        });
    }

    public void UploadScore(string leaderboardName, int score)
    {
        // Stops every coroutine on this component, including any running dataset loads, before the
        // upload starts.
        StopAllCoroutines();
        StartCoroutine(UploadLeaderBoardScore(leaderboardName, score));
    }

    public bool IsUserAccount(string name)
    {
        // Compares display names only, checking against the local user's persona name.
        return SteamFriends.GetPersonaName() == name;
    }

    // ---------- Upload score ----------

    public IEnumerator UploadLeaderBoardScore(string leaderboardName, int score)
    {
        LeaderboardScoreUploaded_t leaderboardScore;

        // Waits out any pending find, then starts its own and waits for that one to finish.
        while (!findLeaderboardCallCompleted)
        {
            yield return null;
        }
        FindLeaderBoard(leaderboardName);

        while (!findLeaderboardCallCompleted)
        {
            yield return null;
        }

        if (!leaderBoardFound)
        {
            print("Error finding leaderboard.");
            yield break;
        }

        bool error = false;
        leaderboardScore = new LeaderboardScoreUploaded_t();
        bool uploadLeaderboardScoreCallCompleted = false;

        // KeepBest leaves the stored score in place unless the new one beats it; no detail values
        // are sent.
        SteamAPICall_t steamAPICall_t = SteamUserStats.UploadLeaderboardScore(currnetLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, new int[0], 0);

        CallResult<LeaderboardScoreUploaded_t>.Create().Set(steamAPICall_t, delegate (LeaderboardScoreUploaded_t scoreUploadedResult, bool failure)
        {
            if ((failure == false) && (scoreUploadedResult.m_bSuccess == 1))
            {
                leaderboardScore = scoreUploadedResult;
            }
            else
            {
                error = true;
            }

            uploadLeaderboardScoreCallCompleted = true;
        });

        while (!uploadLeaderboardScoreCallCompleted)
        {
            yield return null;
        }

        if (error)
        {
            print("Error uploading to leaderboard.");
            yield break;
        }

        // m_bScoreChanged is 1 only when the stored score was replaced, and m_nGlobalRankNew is
        // the rank after the change.
        if (leaderboardScore.m_bScoreChanged == 1)
        {
            Singleton<GameLeaderboardManager>.Instance.IsNewHighScore(leaderboardScore.m_nGlobalRankNew);
        }
    }

    // ---------- Leaderboard Loader ----------

    public void GetLeaderboardDataset(string leaderBoardName)
    {
        StartCoroutine(LoadLeaderboardDataset(leaderBoardName, entriesToLoad));
    }

    public IEnumerator LoadLeaderboardDataset(string leaderboardName, int entries = 8)
    {
        while (!findLeaderboardCallCompleted)
        {
            yield return null;
        }
        FindLeaderBoard(leaderboardName);

        while (!findLeaderboardCallCompleted)
        {
            yield return null;
        }

        if (!leaderBoardFound)
        {
            print("Error finding leaderboard " + leaderboardName);
            yield break;
        }

        // Requests global ranks 1 to entries; with the default of 8, that is the top eight rows.
        SteamAPICall_t steamAPICall_t = SteamUserStats.DownloadLeaderboardEntries(currnetLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, entries);
        // Both downloads reuse the same handle, and each result returns through its own callback,
        // independent of the other.
        CallResult<LeaderboardScoresDownloaded_t>.Create().Set(steamAPICall_t, new CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate(OnLeaderboardDownloadResult));

        // Around-user with a range of 0 to 0 returns only the local user's own entry, or none if
        // they have no score.
        steamAPICall_t = SteamUserStats.DownloadLeaderboardEntries(currnetLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
        CallResult<LeaderboardScoresDownloaded_t>.Create().Set(steamAPICall_t, new CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate(OnLeaderboardUserDownloadResult));
    }

    void OnLeaderboardDownloadResult(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        // Reported before the early return, so a failure stops GameLeaderboardManager's load.
        Singleton<GameLeaderboardManager>.Instance.LeaderBoardDownloadState(failure);

        if (failure) { return; }
        
        List<LeaderboardData> dataList = new List<LeaderboardData>();
        // m_cEntryCount can be below the request: a board with three scores gives a list of three.
        for (int entryNum = 0; entryNum < pCallback.m_cEntryCount; entryNum++)
        {
            LeaderboardEntry_t boardEntry;
            // Passing null and 0 requests no per-entry detail values.
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, entryNum, out boardEntry, null, 0);

            // LeaderboardData is a struct here, so all four fields must be set before it is used.
            LeaderboardData leaderboardData;
            leaderboardData.username = SteamFriends.GetFriendPersonaName(boardEntry.m_steamIDUser);
            leaderboardData.userAvatar = SteamUtilsManager.GetSteamAvatar(boardEntry.m_steamIDUser);
            leaderboardData.rank = boardEntry.m_nGlobalRank;
            leaderboardData.score = boardEntry.m_nScore;
            dataList.Add(leaderboardData);
        }

        Singleton<GameLeaderboardManager>.Instance.SetTopLeaderboard(dataList);
    }
    void OnLeaderboardUserDownloadResult(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        Singleton<GameLeaderboardManager>.Instance.LeaderBoardDownloadState(failure);

        if (failure) { return; }

        LeaderboardEntry_t boardEntry;
        // Only the first returned entry is read. With none (the user has no score yet) the user's
        // data stays empty, so no row is shown for it.
        if (pCallback.m_cEntryCount == 0)
        {
            Singleton<GameLeaderboardManager>.Instance.SetUserLeaderboard(new LeaderboardData());
            return;
        }
        // Index 0 is the user's own row in the around-user result.
        SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out boardEntry, null, 0);

        LeaderboardData leaderboardData;
        leaderboardData.username = SteamFriends.GetFriendPersonaName(boardEntry.m_steamIDUser);
        leaderboardData.userAvatar = SteamUtilsManager.GetSteamAvatar(boardEntry.m_steamIDUser);
        leaderboardData.rank = boardEntry.m_nGlobalRank;
        leaderboardData.score = boardEntry.m_nScore;

        Singleton<GameLeaderboardManager>.Instance.SetUserLeaderboard(leaderboardData);
    }
}
