/*
 * Shows the current mission's leaderboard held by GameLeaderboardManager. Every load first hides
 * all rows and notices. It then shows the empty notice for a board with no entries, or the failed
 * notice when no data exists for the mission. Otherwise it fills the top rows and, when the user
 * is not among them, the user's own row.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLeaderboardUIManager : SceneSingleton<GameLeaderboardUIManager>
{
    [SerializeField] GameObject leaderboardFailedToLoadText;
    [SerializeField] GameObject leaderboardEmptyText;

    [Space]
    [SerializeField] List<LeaderboardUIContainer> leaderboardUIContainersList;
    [SerializeField] LeaderboardUIContainer userLeaderboardUIContainers;

    bool isUserAccountInTop = false;

    public void LoadMissionLeaderboard(Mission mission)
    {
        ResetLeaderboardUI();

        if (Singleton<GameLeaderboardManager>.Instance == null) { return; }

        MissionLeaderboard missionLeaderboard = Singleton<GameLeaderboardManager>.Instance.GetMissionLeaderboard(mission);

        if (missionLeaderboard != null)
        {
            // An empty board shows only its notice, and the user row is skipped as well.
            if (missionLeaderboard.topLeaderboardDataList.Count == 0)
            {
                leaderboardEmptyText.SetActive(true);
                return;
            }

            // Must run before the check below, since it sets isUserAccountInTop.
            SetTopLeaderboard(missionLeaderboard.topLeaderboardDataList);

            if (!isUserAccountInTop)
            {
                SetUserLeaderboard(missionLeaderboard.userLeaderboardData);
            }
        }
        else
        {
            leaderboardFailedToLoadText.SetActive(true);
        }
    }

    public void RefreshUI()
    {
        LoadMissionLeaderboard(Singleton<MissionDataStore>.Instance.GetCurrentMission());
    }

    public void ResetLeaderboardUI()
    {
        leaderboardFailedToLoadText.SetActive(false);
        leaderboardEmptyText.SetActive(false);

        // Cleared here so a previous mission's result does not hide the user row.
        isUserAccountInTop = false;
        foreach (LeaderboardUIContainer leaderboardUIContainer in leaderboardUIContainersList)
        {
            leaderboardUIContainer.gameObject.SetActive(false);
        }
        userLeaderboardUIContainers.gameObject.SetActive(false);
    }

    public void SetTopLeaderboard(List<LeaderboardData> leaderboardDataList)
    {
        for (int i = 0; i < leaderboardDataList.Count; i++)
        {
            if (Singleton<GameLeaderboardManager>.Instance.IsUserAccount(leaderboardDataList[i].username))
            {
                isUserAccountInTop = true;
            }
            // Row i shows entry i, so the list needs at least as many containers as there are
            // downloaded entries.
            leaderboardUIContainersList[i].SetContainer(leaderboardDataList[i]);
        }
    }

    public void SetUserLeaderboard(LeaderboardData leaderboardData)
    {
        // Only an entry whose name equals the local user's persona name is shown; an empty
        // LeaderboardData leaves the row hidden.
        if (Singleton<GameLeaderboardManager>.Instance.IsUserAccount(leaderboardData.username))
        {
            userLeaderboardUIContainers.SetContainer(leaderboardData);
        }
    }
}
