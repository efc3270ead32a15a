using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Steam (achievements, stats, leaderboards) through the full game with the Steam stand-in on, the same runs with
/// Steam off as the start plays them, and the analytics events.
/// </summary>
public class SteamTests : GameTest
{
    private const string Survival = "Mission_Survival";
    private const ulong UserId = 76561190000000001;

    public override void Dispose()
    {
        SteamAPI.TurnOff();
        base.Dispose();
    }

    private static bool Unlocked(string id) => SteamUserStats.GetAchievement(id, out bool done) && done;

    private static int Stat(string name)
    {
        SteamUserStats.GetStat(name, out int value);
        return value;
    }

    // From the main menu: the mission picker's current mission (or the one browsed to, researched) at a difficulty, past the loading panel.
    private void StartRun(int difficulty, string mission = null)
    {
        Play("button PlayMenuButton", "wait 1", "slider DifficultySlider " + difficulty);
        while (mission != null && Singleton<MissionDataStore>.Instance.GetCurrentMission().name != mission) Play("button NextMissionButton");
        if (mission != null) Play("button ResearchButton");
        Play("button PlayButton", "wait 2", "key Space", "wait 2.5");   // past the tutorial's start (2 s)
    }

    // The game over's restart.
    private void Restart(float seconds = 2.5f) => Play("button GameOverRestartButton", "wait 2", "key Space", "wait " + seconds);

    // The run's end as its mode or the HQ's loss calls it.
    private void EndRun(bool won)
    {
        SceneSingleton<GameManager>.Instance.EndGame(won);
        Play("wait 2");
    }

    // The lab tree's node opened by the pointer (the nodes sit 6 apart round the tree's centre, 60 pixels a unit).
    private void OpenNode(string node) => Play("mouse " + (420 + 360 * (node[4] - 'A')) + " 540", "click 0", "wait 1");

    [Fact]
    public void AchievementsUnlockThroughSteamAndTheRunsStatsAreAddedAtItsEnd()
    {
        SteamAPI.TurnOnForTest();
        SteamUserStats.SetStat("stat_BulletsFired", 1000);
        BootFullGame("wait 8");
        StartRun(2);
        GameAchievementsManager achievements = Singleton<GameAchievementsManager>.Instance;

        // HQ drones: the run starts with 2, the HQ drones reward adds 2 a pick; ACH_HIVEMIND at 25, each drone counted once (SLIPS 6).
        Reward hqDrones = GameScenes.Data.RewardsByName["Reward_HQ_Drones"];
        for (int i = 0; i < 11; i++) hqDrones.SelectReward();
        Assert.Contains("TotalDrones: 24/30", ShowScreen());
        Assert.False(Unlocked("ACH_HIVEMIND"));
        hqDrones.SelectReward();
        Assert.True(Unlocked("ACH_HIVEMIND"));

        // The other per-run counters, as the cores report them: each unlocks at its threshold, not one below (ACH_CHIPS_6 at 6, SLIPS 7).
        foreach ((AchievementTypes type, int threshold, string id) in new[] { (AchievementTypes.minesCount, 50, "ACH_MINES_50"),
            (AchievementTypes.dronesCount, 40, "ACH_DRONES_40"), (AchievementTypes.shieldCount, 5, "ACH_SHIELD_5"),
            (AchievementTypes.fuelCount, 5, "ACH_FUEL_5"), (AchievementTypes.chipsCount, 6, "ACH_CHIPS_6") })
        {
            achievements.Add_AchievementTypes(type, threshold - 1);
            Assert.False(Unlocked(id), id);
            achievements.Add_AchievementTypes(type);
            Assert.True(Unlocked(id), id);
        }

        // The mode rules, just below and at their thresholds.
        achievements.EndlessMissionCompleted(899.9f);
        achievements.GAMissionCompleted(0.99f);
        achievements.BHMissionCompleted(true);
        achievements.SProtectMissionCompleted(0.74f);
        achievements.Complete_SUPERWEAPON(3);
        string[] modes = { "ACH_ENDLESS_15", "ACH_ENDLESS_30", "ACH_GA100", "ACH_WEASEL", "ACH_SP75", "ACH_SUPERWEAPON" };
        Assert.DoesNotContain(modes, Unlocked);
        achievements.EndlessMissionCompleted(900);
        Assert.True(Unlocked("ACH_ENDLESS_15"));
        Assert.False(Unlocked("ACH_ENDLESS_30"));
        achievements.EndlessMissionCompleted(1800);
        achievements.GAMissionCompleted(1);
        achievements.BHMissionCompleted(false);
        achievements.SProtectMissionCompleted(0.75f);
        achievements.Complete_SUPERWEAPON(4);
        Assert.All(modes, id => Assert.True(Unlocked(id), id));

        // Shoot, then win on Hard: the objective's achievement; the run's bullets are added to the stored stat.
        Play("mouse 960 1000", "hold Mouse0 2");
        EndRun(true);
        Assert.True(Unlocked("ACH_MISSION_SURVIVAL"));
        int bullets = Stat("stat_BulletsFired");
        Assert.True(bullets > 1000, "stat_BulletsFired " + bullets);

        // The next run starts its counters afresh: no shots, nothing added.
        Restart();
        EndRun(true);
        Assert.Equal(bullets, Stat("stat_BulletsFired"));
        Assert.True(File.Exists(Path.Combine(DataPath, UserId.ToString(), "SaveData.txt")));
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void LabAchievementsUnlockAsTheTreeFills()
    {
        SteamAPI.TurnOnForTest();
        BootFullGame("wait 8");
        MetaPoints(1000);
        Play("button LabTreeButton", "wait 2");
        string[] lab = { "ACH_LAB_HALF", "ACH_LAB_FULL", "ACH_LAB_COMMON", "ACH_LAB_RARE", "ACH_LAB_EPIC", "ACH_LAB_LEGENDARY" };
        string UnlockedLab() => string.Join(" ", lab.Where(Unlocked));
        void Unlock(string node, int rewards)
        {
            OpenNode(node);
            for (int i = 0; i < rewards; i++) Play($"button {node}UnlockButton");
            Play("key Escape", "wait 2");
        }

        // The tree holds 10 rewards (A 2, B 3, C 3, D 2) and no common one, so every node has its commons from the start.
        Unlock("NodeA", 1);
        Assert.Equal("ACH_LAB_COMMON", UnlockedLab());
        Unlock("NodeA", 1);
        Unlock("NodeB", 3);
        Assert.Equal("ACH_LAB_HALF ACH_LAB_COMMON ACH_LAB_RARE", UnlockedLab());
        Unlock("NodeC", 3);
        Unlock("NodeD", 1);
        Assert.Equal("ACH_LAB_HALF ACH_LAB_COMMON ACH_LAB_RARE ACH_LAB_EPIC", UnlockedLab());
        Unlock("NodeD", 1);
        Assert.Equal(string.Join(" ", lab), UnlockedLab());
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void AHardWinUploadsTheBestScoreAndTheGameOverScreenShowsTheNewRank()
    {
        SteamAPI.TurnOnForTest("Me");
        SteamAPI.AddLeaderboardEntryForTest(Survival, "Rival", 35400);
        BootFullGame("wait 8");

        // A slow win scores below the rival, a quick one above (the mode bonus pays for the time left), a slower one again below.
        StartRun(2);
        Play("wait 5");
        EndRun(true);
        int first = SceneSingleton<RatingSystemManager>.Instance.GetTotalScore();
        Assert.Contains("RankText: #2", ShowScreen());
        Assert.Equal(new[] { ("Rival", 35400), ("Me", first) }, SteamAPI.LeaderboardForTest(Survival).Select(x => (x.Persona, x.Score)));

        Restart();
        EndRun(true);
        int best = SceneSingleton<RatingSystemManager>.Instance.GetTotalScore();
        Assert.True(best > 35400 && 35400 > first, $"{first} < 35400 < {best}");
        Assert.Contains("RankText: #1", ShowScreen());

        // KeepBest: a lower score leaves the board alone and shows no new rank.
        Restart(7.5f);
        EndRun(true);
        Assert.True(SceneSingleton<RatingSystemManager>.Instance.GetTotalScore() < best);
        Assert.DoesNotContain("RankText", ShowScreen());
        Assert.Equal(new[] { ("Me", best), ("Rival", 35400) }, SteamAPI.LeaderboardForTest(Survival).Select(x => (x.Persona, x.Score)));
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void OnlyHardWinsAndHardEndlessRunsUploadAScore()
    {
        SteamAPI.TurnOnForTest("Me");
        BootFullGame("wait 8");
        StartRun(1);
        EndRun(true);
        Restart();
        EndRun(false);
        Assert.Empty(SteamAPI.LeaderboardForTest(Survival));

        Play("button GameOverMainMenuButton", "wait 2");
        Mission endless = GameScenes.Data.Missions.Single(x => x.isEndless);
        MetaPoints(1000);
        StartRun(2, endless.name);
        EndRun(false);
        Assert.Equal("Me", Assert.Single(SteamAPI.LeaderboardForTest(endless.MissionLeaderBoardName)).Persona);
        Assert.Empty(SteamAPI.LeaderboardForTest(Survival));
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void TheMissionLeaderboardShowsTheTopRowsAndTheUsersOwnRank()
    {
        SteamAPI.TurnOnForTest("Me");
        for (int i = 1; i <= 9; i++) SteamAPI.AddLeaderboardEntryForTest(Survival, "Rival" + i, 100000 - i);
        SteamAPI.AddLeaderboardEntryForTest(Survival, "Last", 100);
        BootFullGame("wait 8");

        // The user has no score yet: the top 8, no own row.
        StartRun(2);
        EndRun(true);
        int score = SceneSingleton<RatingSystemManager>.Instance.GetTotalScore();

        // Back at the main menu the boards are downloaded again: the top 8 and the user's own row (rank 10, the user's score).
        Play("button GameOverMainMenuButton", "wait 3", "button PlayMenuButton", "wait 1");
        string screen = ShowScreen();
        for (int i = 1; i <= 8; i++)
        {
            Assert.Contains($"LeaderboardRow{i}Rank: {i}.", screen);
            Assert.Contains($"LeaderboardRow{i}Score: {100000 - i} pts.", screen);
        }
        Assert.Contains("LeaderboardUserRowRank: 10.", screen);
        Assert.Contains($"LeaderboardUserRowScore: {score} pts.", screen);
        LeaderboardUIContainer[] rows = Object.FindObjectsOfType<LeaderboardUIContainer>().OrderBy(x => x.name).ToArray();
        Assert.Equal(Enumerable.Range(1, 8).Select(i => "Rival" + i).Append("Me"), rows.Select(x => x.username.text));
        Assert.Equal(rows.Select(x => x.name == "LeaderboardUserRow"), rows.Select(x => x.userImage.enabled));
        Assert.DoesNotContain("LeaderboardEmptyText", screen);

        // A mission nobody has played: the "empty" text and no rows.
        Play("button NextMissionButton", "wait 1");
        screen = ShowScreen();
        Assert.Contains("LeaderboardEmptyText: ", screen);
        Assert.DoesNotContain("LeaderboardRow1Rank", screen);
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void WithSteamOffAHardWinEndsCleanlySavesInTheSharedFolderAndTheMainMenuReturns()
    {
        Boot("wait 8", "button PlayMenuButton", "wait 1");
        Assert.Contains("LeaderboardFailedText: ", ShowScreen());

        StartRun(2);
        EndRun(true);
        Play("button GameOverMainMenuButton", "wait 3");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(DataPath, "SaveData.txt")));
        Assert.Empty(Directory.GetDirectories(DataPath));
        Assert.Equal(55 + 52, SaveSystem.GetMetaPoints());
        Assert.Empty(Host.Exceptions);
        // The upload is still asked of the switched-off Steam object: Unity logs that its coroutine cannot start, nothing throws.
        Assert.All(Host.ErrorLog, x => Assert.Contains("'SteamLeaderboardManager' is inactive", x));
    }

    [Fact]
    public void AnalyticsEventsReachTheServiceWithTheirValues()
    {
        int from = AnalyticsEvent.Sent.Count;
        Boot("wait 8");
        StartRun(1);
        Play("key Escape", "button RestartButton", "wait 2", "key Space", "wait 2.5");
        EndRun(true);
        int score = SceneSingleton<RatingSystemManager>.Instance.GetTotalScore(), meta = SaveSystem.GetMetaPoints() - 55;
        Play("button GameOverMainMenuButton", "wait 3", "button WishlistButton", "button DiscordButton",
            "button NewsletterButton", "button LabTreeButton", "wait 2");
        OpenNode("NodeA");
        Play("button NodeAUnlockButton", "key Escape", "wait 2", "key Escape", "wait 2", "button OptionsButton", "wait 2",
            "button ResetProgressButton", "wait 1", "button ConfirmResetButton", "wait 3");

        // The reset goes back to the intro, whose build manager does not register the build again.
        var sent = AnalyticsEvent.Sent.Skip(from).ToList();
        Assert.Equal(new[] { "BuildRegistered", "Run Restarted", "Run Completed", "WishList Button Pressed", "Discord Button Pressed",
            "Newsletter Button Pressed", "Lab Node Unlocked", "Reset Game Button Pressed" }, sent.Select(x => x.Name));
        object Value(string name, string key) => sent.Single(x => x.Name == name).Data[key];
        Assert.Equal("Demo", Value("BuildRegistered", "Game Version"));
        Assert.Equal("Steam", Value("BuildRegistered", "Platform"));
        Assert.Equal(0, Value("Run Restarted", "Index"));
        Assert.Equal(1, Value("Run Completed", "Index"));
        Assert.Equal(true, Value("Run Completed", "isWon"));
        Assert.Equal(score, Value("Run Completed", "Score"));
        Assert.Equal(meta, Value("Run Completed", "Meta"));
        Assert.Equal(2, Value("WishList Button Pressed", "Run Index"));
        Assert.Equal("Steam", Value("WishList Button Pressed", "Platform"));
        Assert.Equal("Reward_DuplicateCores", Value("Lab Node Unlocked", "Reward Name"));   // the unlocked reward, not the next one (SLIPS 10)
        Assert.Equal(1, Value("Reset Game Button Pressed", "Nodes Unlocked"));
        Assert.Empty(Host.Exceptions);
        Assert.Empty(Host.ErrorLog);
    }

    [Fact]
    public void AScoreUploadedAsTheMainMenuLoadsTheBoardsGoesToItsOwnMissionsBoard()
    {
        SteamAPI.TurnOnForTest("Me");
        BootFullGame("wait 8");
        Mission endless = GameScenes.Data.Missions.Single(x => x.isEndless);
        MetaPoints(1000);
        StartRun(2, endless.name);

        // The main menu is chosen while the upload still waits for its board, and its load of every board starts then: the
        // game's own call, as Steam here answers on the next frame, before the game over's button shows.
        SceneSingleton<GameManager>.Instance.EndGame(false);
        SceneSingleton<GameManager>.Instance.GoToMainMenu();
        Play("wait 3");
        Assert.Equal("Me", Assert.Single(SteamAPI.LeaderboardForTest(endless.MissionLeaderBoardName)).Persona);
        Assert.Empty(SteamAPI.LeaderboardForTest(Survival));
    }
}
