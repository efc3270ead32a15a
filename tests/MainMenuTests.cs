/*
 * Boots the game's intro and main menu through typed input and checks what each menu panel shows
 * and saves. The menu starts with 55 meta points, and MetaPoints shifts that total directly. The
 * tests cover mission browsing, the difficulty slider, mission and lab research, reward toggles,
 * the changelog, external links and quit. Several tests boot twice in one test to show that
 * PlayerPrefs and save data carry over. The demo and full builds are compared through BootMenu and
 * BootFullMenu. Screen text is read as "ObjectName: text" lines from ShowScreen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void TheIntroFadesItsLogosIntoTheMainMenuWhereTheNewsCyclesAndEscGoesBack()
    {
        // GoToLab is set to 1 before boot and read back with a default of 1, so the 0 read later
        // proves the intro wrote it.
        PlayerPrefs.SetInt("GoToLab", 1);
        Boot("wait 0.5");
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        // At 0.5 s the studio logo is already partly visible, fading in.
        Assert.True(GameObject.Find("StudioLogo").GetComponent<SpriteRenderer>().color.a > 0);
        Assert.Equal(0, PlayerPrefs.GetInt("GoToLab", 1));

        Play("wait 4.5");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        string menu = ShowScreen();
        Assert.Contains("NewsletterText: News: the lab is open", menu);
        // The newlines around 55 make this match the exact point count rather than a longer
        // number.
        Assert.Contains("\nMetaPointsText: 55\n", menu);
        Assert.Contains("DemoText: DEMO", menu);
        // After 3 s the news line has moved on to the next item, and 6 s later the first item is
        // showing again.
        Play("wait 3");
        Assert.Contains("NewsletterText: News: modifiers", ShowScreen());
        Play("wait 6");
        Assert.Contains("NewsletterText: News: the lab is open", ShowScreen());

        Play("button PlayMenuButton", "wait 2");
        // PlayMenuButton pans the camera to x > 29, and Escape brings it back within 0.2 of 0 and
        // hides the Back button.
        Assert.True(Camera.main.transform.position.x > 29);
        Assert.Contains("PlayBackButtonText: Back", ShowScreen());
        Play("key Escape", "wait 3");
        Assert.True(Math.Abs(Camera.main.transform.position.x) < 0.2f);
        Assert.DoesNotContain("PlayBackButtonText", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheMissionPickerBrowsesMissionsAndKeepsTheIndexAcrossARestart()
    {
        BootMenu("button PlayMenuButton", "wait 2", "button NextMissionButton");
        Assert.Contains("MissionNameText: Station Strike", ShowScreen());
        // The picker's index is saved under CurrentMissionPlayCanvas: Next goes from 0 to 1, and
        // Previous from 0 wraps to the last index, 5.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentMissionPlayCanvas"));
        Play("button PreviousMissionButton");
        Assert.Contains("MissionNameText: Survival", ShowScreen());
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentMissionPlayCanvas"));
        Play("button PreviousMissionButton");
        Assert.Contains("MissionNameText: Endless", ShowScreen());
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentMissionPlayCanvas"));

        // A second boot in the same test keeps the saved index, so the picker opens on Endless and
        // the data store's current mission matches it.
        BootMenu("button PlayMenuButton");
        Assert.Contains("MissionDescText: Survive as long as you can.", ShowScreen());
        Assert.Equal("Mission_Endless", Singleton<MissionDataStore>.Instance.GetCurrentMission().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheDifficultySliderSetsTheDifficultyAndTheObjective()
    {
        BootMenu("button PlayMenuButton", "wait 2");
        Assert.Contains("MissionDifficultyText: (Normal)", ShowScreen());

        Play("slider DifficultySlider 2");
        Assert.Contains("MissionDifficultyText: (Hard)", ShowScreen());
        // Slider value 2 maps to Hard, is saved as "Difficulty Type", and is copied into the
        // current mission objective.
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty Type"));
        MissionObjective objective = Singleton<MissionDataStore>.Instance.GetCurrentMissionObjective();
        Assert.Equal(DifficultyTypes.Hard, objective.missionDiffeculty);
        // The picture's sprite name combines mission and difficulty, as in Mission_SurvivalHard or
        // Mission_StationDestroyEasy.
        Assert.Equal("Mission_SurvivalHard", MissionImage().sprite.name);

        Play("button NextMissionButton", "slider DifficultySlider 0");
        Assert.Contains("MissionDifficultyText: (Easy)", ShowScreen());
        Assert.Equal(0, PlayerPrefs.GetInt("Difficulty Type"));
        Assert.Equal("Mission_StationDestroyEasy", MissionImage().sprite.name);
        Assert.Equal(DifficultyTypes.Easy, Singleton<MissionDataStore>.Instance.GetCurrentMissionDifficulty().difficultyType);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ResearchingAMissionSpendsMetaPointsAndShowsPlay()
    {
        BootMenu("button PlayMenuButton", "wait 2", "button NextMissionButton");
        // Station Strike starts locked, so the research button is usable and no Play button is
        // shown.
        Assert.True(Find<Button>("ResearchButton").interactable);
        Assert.DoesNotContain("PlayButtonText", ShowScreen());

        Play("button ResearchButton");
        // Research costs 50 here: 55 − 50 leaves 5, the mission is unlocked, and Play replaces the
        // research button.
        Assert.Equal(5, SaveSystem.GetMetaPoints());
        Assert.True(SaveSystem.IsSystemUnlocked("Mission_StationDestroy"));
        string screen = ShowScreen();
        Assert.Contains("PlayButtonText: Play", screen);
        Assert.DoesNotContain("ResearchButtonText", screen);
        Assert.Contains("PlayMetaPointsText: 5\n", screen);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheDemoRefusesAResearchWithoutThePointsAndAnyStartOfAMissionOutsideItsList()
    {
        BootMenu();
        // 55 − 10 leaves 45, below the 50 the research costs, so the button is shown but disabled.
        MetaPoints(-10);
        Play("button PlayMenuButton", "wait 2", "button NextMissionButton");
        Assert.Contains("ResearchButtonText: Research", ShowScreen());
        Assert.False(Find<Button>("ResearchButton").interactable);
        Screen.GetStringBuilder().Clear();
        Play("button ResearchButton", "button PlayButton");
        // A disabled button reports "Can't click", while a button that does not exist reports "No
        // such button".
        Assert.Equal("Can't click button: ResearchButton\nNo such button: PlayButton\n", Screen.ToString().Replace("\r", ""));
        Assert.Equal(45, SaveSystem.GetMetaPoints());
        Assert.False(SaveSystem.IsSystemUnlocked("Mission_StationDestroy"));

        // Past the demo's two missions only the demo button shows, whatever the points.
        MetaPoints(1000);
        Play("button NextMissionButton");
        string outside = ShowScreen();
        Assert.Contains("MissionNameText: Station Defense", outside);
        Assert.Contains("PlayDemoButtonText", outside);
        Assert.DoesNotContain("ResearchButtonText", outside);
        Assert.DoesNotContain("PlayButtonText", outside);
        // Every way to start a mission is tried on Station Defense: the buttons, Return, Space and
        // a click. The scene stays on the menu and the 1045 points (45 + 1000) are untouched.
        Play("button ResearchButton", "button PlayButton", "button PlayDemoButton", "key Return", "key Space", "click 0", "wait 3");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.False(SaveSystem.IsSystemUnlocked("Mission_StationProtect"));
        Assert.Equal(1045, SaveSystem.GetMetaPoints());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayStartsTheChosenMissionInTheGameScene()
    {
        // Difficulty 0 is chosen before Play, so the game scene's mission manager receives
        // Survival, the default index 0, at Easy.
        BootMenu("button PlayMenuButton", "wait 2", "slider DifficultySlider 0", "button PlayButton", "wait 2");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        GameMissionManager mission = UnityEngine.Object.FindObjectOfType<GameMissionManager>();
        Assert.Equal("Mission_Survival", mission.currentMission.name);
        Assert.Equal(DifficultyTypes.Easy, mission.currentMissionDifficulty.difficultyType);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RewardTogglesAreResearchedThenAnUntoggledRewardIsLeftOutOfPacks()
    {
        // The full build is needed because the demo hides the toggle panels.
        BootFullMenu();
        // 55 + 195 = 250, and the toggle research costs 200, leaving the 50 checked below.
        MetaPoints(195);
        Play("button PlayMenuButton", "wait 2", "button RewardTogglesButton", "wait 2");
        Assert.False(Find<Transform>("ToggleButtonsPanel").gameObject.activeSelf);
        Assert.Contains("ToggleResearchText", ShowScreen());

        Play("button ToggleResearchButton");
        Assert.Equal(50, SaveSystem.GetMetaPoints());
        Assert.True(SaveSystem.IsSystemUnlocked("ToggleResearches"));
        Assert.True(Find<Transform>("ToggleButtonsPanel").gameObject.activeSelf);

        // Reward_Nothing is a plain BasicReward: CanSelectReward is the pack rule itself (unlocked and toggled).
        Reward nothing = GameScenes.Data.RewardsByName["Reward_Nothing"], damage = GameScenes.Data.RewardsByName["Reward_TurretsDamage"];
        Play("button Toggle_Reward_Nothing");
        // Switching Reward_Nothing off drops the count from 17 to 16 against the minimum of 5.
        Assert.Contains("ToggledRewardsCountText: 16/5", ShowScreen());
        // Until Apply, the toggle is only pending, so the reward can still be selected.
        Assert.True(nothing.CanSelectReward());
        Play("button ToggleApplyButton", "wait 2");
        // Apply writes the reward's toggle to FBPP as 0, read with a default of 1 to prove the
        // write happened. Other rewards keep their toggles on.
        Assert.Equal(0, FBPP.GetInt("Reward_NothingToggled", 1));
        Assert.False(nothing.CanSelectReward());
        Assert.True(damage.IsRewardToggled());
        // Apply leaves the camera over the play panel's x > 29 region.
        Assert.True(Camera.main.transform.position.x > 29);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TogglesNeedTheResearchPointsAndFiveRewardsToApplyAndAreHiddenInTheDemo()
    {
        BootFullMenu("button PlayMenuButton", "wait 2", "button RewardTogglesButton", "wait 2");
        Assert.False(Find<Button>("ToggleResearchButton").interactable);
        Play("button Toggle_" + GameScenes.Data.Rewards[0].name);
        // A toggle pressed before the research does not change the count, which stays at 17/5.
        Assert.Contains("ToggledRewardsCountText: 17/5", ShowScreen());

        // 55 + 145 = 200 is exactly the research price, so the button becomes usable without
        // reopening the panel.
        MetaPoints(145);
        Assert.True(Find<Button>("ToggleResearchButton").interactable);
        // ToggleNone clears every toggle, so the four presses that follow give 4/5.
        Play("button ToggleResearchButton", "button ToggleNoneButton");
        foreach (string name in new[] { "Reward_TurretsDamage", "Reward_ShipSpeed", "Reward_HQHealth", "Reward_MoveCores" })
        {
            Play("button Toggle_" + name);
        }
        Assert.Contains("ToggledRewardsCountText: 4/5", ShowScreen());
        // Apply stays disabled below five toggled rewards and is enabled at the fifth.
        Assert.False(Find<Button>("ToggleApplyButton").interactable);
        Play("button Toggle_Reward_Nothing");
        Assert.True(Find<Button>("ToggleApplyButton").interactable);

        // In the demo build only the demo notice shows, and both the research panel and the toggle
        // panel stay hidden.
        BootMenu("button PlayMenuButton", "wait 2", "button RewardTogglesButton", "wait 2");
        Assert.True(Find<Transform>("ToggleDemoButton").gameObject.activeSelf);
        Assert.False(Find<Transform>("ToggleButtonsPanel").gameObject.activeSelf);
        Assert.False(Find<Transform>("ToggleResearchPanel").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ResetModifiersTogglesEveryRewardBackOn()
    {
        BootFullMenu();
        MetaPoints(145);
        // 55 + 145 pays the 200 research exactly, then two rewards are switched off and applied.
        Play("button PlayMenuButton", "wait 2", "button RewardTogglesButton", "wait 2",
            "button ToggleResearchButton", "button Toggle_Reward_Nothing",
            "button Toggle_Reward_ShipSpeed", "button ToggleApplyButton", "wait 2");
        Assert.False(GameScenes.Data.RewardsByName["Reward_Nothing"].CanSelectReward());
        Assert.False(GameScenes.Data.RewardsByName["Reward_ShipSpeed"].IsRewardToggled());

        // Reset turns every reward back on at once, which restores 17/5.
        Play("button ResetModifiersButton");
        Assert.True(GameScenes.Data.RewardsByName["Reward_Nothing"].CanSelectReward());
        Assert.True(GameScenes.Data.RewardsByName["Reward_ShipSpeed"].IsRewardToggled());
        Assert.Contains("ToggledRewardsCountText: 17/5", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheLabOpensANodeAndShowsItsRewards()
    {
        BootMenu("button LabTreeButton", "wait 3", "mouse 420 540", "click 0", "wait 2");
        // A click at 420,540 opens NodeA: its content shows, NodeB's canvas is hidden, and the
        // camera zooms in below size 6.
        Assert.True(Find<Transform>("NodeA").Find("NodeACanvas/OpenContent").gameObject.activeInHierarchy);
        Assert.False(Find<Transform>("NodeBCanvas").gameObject.activeSelf);
        string node = ShowScreen();
        Assert.Contains("NodeATitle: Duplicate part", node);
        Assert.Contains("NodeAPrice: 30", node);
        // The newline makes this match plain "Unlock" and not the longer blocked-unlock messages.
        Assert.Contains("NodeAUnlockText: Unlock\n", node);
        Assert.True(Camera.main.orthographicSize < 6);

        Play("key Escape", "wait 2");
        Assert.False(Find<Transform>("NodeA").Find("NodeACanvas/OpenContent").gameObject.activeInHierarchy);
        Assert.True(Find<Transform>("NodeBCanvas").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ResearchingANodeRewardPaysItsPriceAndNamesItInAnalytics()
    {
        BootMenu("button LabTreeButton", "wait 3", "mouse 420 540", "click 0", "wait 2");
        // The analytics count is taken first, so only events sent by this unlock are inspected.
        int sentBefore = AnalyticsEvent.Sent.Count;
        Play("button NodeAUnlockButton");
        Assert.True(SaveSystem.IsRewardUnlocked("Reward_DuplicateCores"));
        // NodeA's first reward costs 30, so 55 − 30 leaves 25, which also shows in the lab's point
        // text.
        Assert.Equal(25, SaveSystem.GetMetaPoints());
        Assert.Contains("LabMetaPointsText: 25", ShowScreen());
        var sent = AnalyticsEvent.Sent.Skip(sentBefore).Single(x => x.Name == "Lab Node Unlocked");
        Assert.Equal("Reward_DuplicateCores", sent.Data["Reward Name"]);

        // The node moves on to its next reward (55 points, more than is left).
        string node = ShowScreen();
        Assert.Contains("NodeATitle: HQ Cannon", node);
        Assert.Contains("NodeAPrice: 55", node);
        // The next reward costs 55, more than the 25 left, so its unlock button is disabled.
        Assert.False(NodeButton("NodeA").interactable);

        // After a reboot the spent points and the unlocked reward are still there.
        BootMenu();
        Assert.Equal(25, Singleton<MetaEconomySystem>.Instance.GetCurrentMetaPoints());
        Assert.True(GameScenes.Data.RewardsByName["Reward_DuplicateCores"].IsRewardUnlocked());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LabRewardsUnlockInTreeOrderAndOnlyWithThePoints()
    {
        BootMenu("button LabTreeButton", "wait 3", "mouse 420 540", "click 0", "wait 2");
        // ClickAt turns the slot's world position into screen pixels for the typed click.
        ClickAt(Find<Transform>("NodeA").Find("NodeACanvas/OpenContent/RewardSlot1").position);
        string node = ShowScreen();
        Assert.Contains("NodeAPrice: 55", node);
        Assert.Contains("NodeAUnlockText: Unlock the previous one first", node);
        // With 55 points the 55 price is affordable, so the disabled button comes from tree order
        // alone.
        Assert.False(NodeButton("NodeA").interactable);

        Play("key Escape", "wait 2", "mouse 780 540", "click 0", "wait 2");
        Assert.Contains("NodeBUnlockText: Unlock the previous one first", ShowScreen());
        Assert.False(NodeButton("NodeB").interactable);

        Play("key Escape", "wait 2", "mouse 1500 540", "click 0", "wait 2");
        // NodeD at x 1500 cannot be researched in the demo build.
        Assert.Contains("NodeDUnlockText: Full game only", ShowScreen());
        Assert.False(NodeButton("NodeD").interactable);

        Play("key Escape", "wait 2");
        // 55 − 30 leaves 25, below the 30 price, so the text says "Unlock" but the button is
        // disabled.
        MetaPoints(-30);
        Play("mouse 420 540", "click 0", "wait 2");
        Assert.Contains("NodeAUnlockText: Unlock\n", ShowScreen());
        Assert.False(NodeButton("NodeA").interactable);
        MetaPoints(5);
        // Five more points make 30, and the open node's button turns on without being reopened.
        Assert.True(NodeButton("NodeA").interactable);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheChangelogShowsItsTextAndTheMenuShowsTheVersion()
    {
        BootMenu();
        Assert.Contains("VersionText: Space Fleet v0.9", ShowScreen());

        // The changelog pans the camera up past y = 29. Its lines are joined by " | ", and the
        // scrollbar starts at 1.
        Play("button ChangeLogButton", "wait 3");
        Assert.True(Camera.main.transform.position.y > 29);
        string screen = ShowScreen();
        Assert.Contains("ChangeLogText: v0.9 | - Lab upgrade tree | - Reward toggles | - Leaderboards", screen);
        Assert.Contains("ChangeLogBackButtonText: Back", screen);
        Assert.Equal(1f, Find<Scrollbar>("Scrollbar").value);

        Play("key Escape", "wait 3");
        Assert.True(Math.Abs(Camera.main.transform.position.y) < 0.2f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheLinksOpenTheirAddressesAndAreCounted()
    {
        BootMenu();
        Assert.Contains("WishlistButtonText", ShowScreen());
        int sentBefore = AnalyticsEvent.Sent.Count;
        // Host writes each opened link to the console as an "OpenURL:" line, so Console.Out is
        // captured and restored in finally.
        TextWriter console = Console.Out;
        var opened = new StringWriter();
        Console.SetOut(opened);
        try
        {
            Play("button WishlistButton", "button DiscordButton", "button NewsletterButton");
        }
        finally
        {
            Console.SetOut(console);
        }
        // Links open in button order, and carriage returns are trimmed from the captured lines.
        Assert.Equal(new[] { "OpenURL: https://store.example/app/game?utm_source=SteamDemo", "OpenURL: https://chat.example/invite/community",
            "OpenURL: https://newsletter.example/profile/studio" }, opened.ToString().Split('\n').Where(x => x.StartsWith("OpenURL")).Select(x => x.TrimEnd('\r')));
        Assert.Equal(new[] { "WishList Button Pressed", "Discord Button Pressed", "Newsletter Button Pressed" },
            AnalyticsEvent.Sent.Skip(sentBefore).Select(x => x.Name));
        // The first event also carries the platform field.
        Assert.Equal("Steam", AnalyticsEvent.Sent[sentBefore].Data["Platform"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void QuitSavesAndEndsTheGame()
    {
        // The skip-boss option is changed in Options before Quit, which sets Host.QuitRequested.
        BootMenu("button OptionsButton", "wait 2", "button SkipBossOffButton", "key Escape", "wait 2", "button QuitButton");
        Assert.True(Host.QuitRequested);

        BootMenu();
        // After a reboot the skip-boss setting reads true, so the change was saved.
        Assert.True(SaveSystem.GetSkipBossSetting());
        Assert.Empty(Host.Exceptions);
    }

    // ---- helpers ----
    private void BootFullMenu(params string[] lines)
    {
        // This works like BootMenu, but on the full build, so tests can reach panels that the demo
        // hides.
        BootFullGame("wait 5");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Play(lines);
    }

    private void ClickAt(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        // Invariant formatting keeps a '.' decimal separator in the typed line whatever the
        // culture.
        Play(FormattableString.Invariant($"mouse {screen.x} {screen.y}"), "click 0");
    }

    /// <summary>
    /// This is each node's unlock button under its canvas's OpenContent, named after the node.
    /// </summary>
    private static Button NodeButton(string node) => Find<Transform>(node).Find(node + "Canvas/OpenContent/" + node + "UnlockButton").GetComponent<Button>();

    /// <summary>
    /// missionObjectiveImage is a private field of PlayUIManager, read through SceneKit.
    /// </summary>
    private static Image MissionImage() => (Image)SceneKit.Get(UnityEngine.Object.FindObjectOfType<PlayUIManager>(), "missionObjectiveImage");
}
