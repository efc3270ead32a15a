/*
 * Builds the main menu scene in code: a camera, an event system, eight screen roots placed at
 * their own camera positions, and a lab sandbox, all under one Host.Build callback. Each Build*
 * helper creates a screen's objects and attaches its components through SceneKit's Add, which
 * takes field names paired with values. The helper then wires the screen's buttons and sliders to
 * that component's methods through On or AddListener. Build links buttons that cross screens only
 * after every screen exists, because each link needs components from two roots. Each root is then
 * filled and activated in list order. Two prefabs live in static fields and are made only on the
 * first Build, then reused on later builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

/// <summary>
/// The main menu scene as the editor lays it out: one world with a screen per camera position (menu, mission
/// picker, reward toggles, lab tree, options, controls, changelog), the camera with its mover first so that
/// MainMenuManager.Awake finds it, and the lab sandbox. Every button's onClick and slider's onValueChanged calls
/// the method that the editor wires to it. The persistent singletons come from IntroScene.
/// </summary>
public static class MainMenuScene
{
    // Camera positions of the screens (MainMenuCameraManager pins z to -10).
    static readonly Vector3 MenuPos = new Vector3(0, 0, 0), PlayPos = new Vector3(30, 0, 0), TogglePos = new Vector3(60, 0, 0),
        TreePos = new Vector3(0, -40, 0), OptionPos = new Vector3(-30, 0, 0), ControlsPos = new Vector3(-60, 0, 0), ChangeLogPos = new Vector3(0, 30, 0);
    /// <summary>
    /// Layer indices. NodeLayer goes on tree nodes, SandboxLayer on the lab's build area, and
    /// CoreLayer is only referenced in the sandbox's layer mask.
    /// </summary>
    const int NodeLayer = 8, SandboxLayer = 9, CoreLayer = 6;
    // Scene-only prefab assets, made once (they outlive scene loads; Host.Reset destroys them).
    static GameObject sceneObjectPrefab, controlsRowPrefab;

    /// <summary>
    /// Builds the whole scene inside the callback given to Host.Build. GameData supplies the
    /// rewards for the toggle screen, the reward lists for the tree nodes, and the core pieces for
    /// the lab.
    /// </summary>
    public static void Build(GameData data)
    {
        Host.Build(() =>
        {
            // Collects every root in the order it will be filled and activated. The camera is
            // first and the lab sandbox is last.
            var roots = new List<GameObject>();
            GameObject cam = Obj("Main Camera");
            roots.Add(cam);
            cam.tag = "MainCamera";
            // MenuPos with z at -10, so the camera starts on the main menu screen.
            cam.transform.position = new Vector3(0, 0, -10);
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            // The starting size equals the zoomOutSize given to the camera manager just below, so
            // the first frame matches the manager's zoomed-out state.
            camera.orthographicSize = 9;
            Add<MainMenuCameraManager>(cam, "cam", camera, "zoomOutSize", 9f, "movingSpeed", 4f, "zoomingSpeed", 4f);

            GameObject events = Obj("EventSystem");
            roots.Add(events);
            events.AddComponent<EventSystem>();

            // Made in Awake order: MainMenuManager raises the meta points before the other screens listen.
            GameObject menu = BuildMainMenu(), animator = BuildAnimator(), play = BuildPlayMenu(), toggles = BuildToggles(data),
                tree = BuildTree(data), options = BuildOptions(), controls = BuildControls(), changeLog = BuildChangeLog();
            // The buttons that open another screen.
            On(ButtonObj("PlayMenuButton", menu.transform), play.GetComponent<PlayUIManager>().ShowPlayMenu);
            On(ButtonObj("OptionsButton", menu.transform), options.GetComponent<OptionMenuManager>().ShowOptionMenu);
            On(ButtonObj("LabTreeButton", menu.transform), tree.GetComponent<UpgradeTreeManager>().ShowTree);
            On(ButtonObj("ChangeLogButton", menu.transform), changeLog.GetComponent<ChangeLogUIController>().ShowChangeLog);
            // The changelog's back button is read back out of the controller's backButton field.
            // This wires the very object the controller holds to MainMenuManager.ShowMainMenu.
            On((GameObject)Get(changeLog.GetComponent<ChangeLogUIController>(), "backButton"), menu.GetComponent<MainMenuManager>().ShowMainMenu);
            On(ButtonObj("RewardTogglesButton", play.transform), toggles.GetComponent<ToggleResearchUIManager>().ShowMenu);
            On(ButtonObj("ControlsButton", options.transform), controls.GetComponent<ControlUIManager>().ShowControlsMenu);
            roots.AddRange(new[] { menu, animator, play, toggles, tree, options, controls, changeLog, BuildLabSandbox(data, camera) });

            // Roots are filled before SetActive(true). If a root was still inactive, its
            // components' Awake and OnEnable therefore run after their fields are set, and roots
            // activate in list order.
            foreach (GameObject root in roots)
            {
                FillAll(root);
                root.SetActive(true);
            }
        });
    }

    // ---- J3, J20, J21, J22: the main menu ----
    static GameObject BuildMainMenu()
    {
        GameObject root = ScreenRoot("MainMenuCanvas", MenuPos);
        Transform t = root.transform;
        GameObject demo = Label("DemoText", t, "MainMenu_Demo");
        GameObject beta = Label("BetaText", t, "MainMenu_Beta");
        GameObject wishlist = ButtonObj("WishlistButton", t, "MainMenu_Wishlist");
        TextMeshProUGUI news = TextObj("NewsletterText", t, fontOnly: true);
        // MainMenuManager receives the wishlist button as the single entry of steamObjectsList,
        // and three newsletter text IDs for newsletterText.
        MainMenuManager menu = Add<MainMenuManager>(root, "mainMenuCamPos", MenuPos, "demoTextObject", demo, "betaTextObject", beta,
            "steamObjectsList", List(wishlist), "NewsLetterIDsList", List("MainMenu_News1", "MainMenu_News2", "MainMenu_News3"),
            "newsletterText", news);
        On(wishlist, menu.OpenWishListButton);
        On(ButtonObj("DiscordButton", t), menu.OpenDiscordButton);
        On(ButtonObj("NewsletterButton", t), menu.OpenNewsletter);
        On(ButtonObj("QuitButton", t), menu.ExitApplication);
        Add<MetaEconomyUISystem>(root, "metaTextsList", List(TextObj("MetaPointsText", root.transform)));
        // The version component sits on its own child, but its text object is a sibling under the
        // canvas root rather than under that child.
        Add<VersionUIController>(Obj("Version", root.transform), "versionText", TextObj("VersionText", root.transform));

        // Language buttons (J14).
        Transform languages = Obj("LanguageButtons", root.transform).transform;
        // These four languages get a button each, in this order. The options screen lists the same
        // four in a different order.
        foreach (Languages language in new[] { Languages.Russian, Languages.English, Languages.ChineseSimplified, Languages.ChineseTraditional })
        {
            GameObject button = ButtonObj("Language_" + language, languages);
            // Each button gets its own LanguageChangerButton, which holds that button's language
            // and tick object, and the click calls that component's method.
            On(button, Add<LanguageChangerButton>(button, "buttonLanguage", language, "buttonTick", Obj("Tick", button.transform)).ChangeLangauge);
        }
        return root;
    }

    static GameObject BuildAnimator()
    {
        // The animator prefab is made only when the static field is empty, so later builds reuse
        // the first one.
        if (sceneObjectPrefab == null)
        {
            sceneObjectPrefab = Host.CreatePrefab("MainMenuSceneObject");
            sceneObjectPrefab.AddComponent<SpriteRenderer>();
            Add<MainMenuSceneObject>(sceneObjectPrefab, "speed", 1f);
            FillAll(sceneObjectPrefab);
        }

        GameObject root = Obj("MainMenuSceneAnimator");
        // The animator root sits at z 5, farther from the camera than the screens at z 0.
        root.transform.position = new Vector3(0, 0, 5);
        // Spawn bounds for the animator: y from -16 to 16 and x from -25 to 25, with 10 objects
        // all from the one prefab.
        Add<MainMenuSceneAnimator>(root, "topY", 16f, "lowY", -16f, "XBorders", new Vector2(-25, 25),
            "objectsList", List(sceneObjectPrefab), "objectsCount", 10);
        return root;
    }

    // ---- J4-J7, J9, J12: the mission picker and its leaderboard ----
    static GameObject BuildPlayMenu()
    {
        GameObject root = ScreenRoot("PlayCanvas", PlayPos);
        Transform t = root.transform;
        GameObject slider = Obj("DifficultySlider", t);
        Slider difficulty = slider.AddComponent<Slider>();
        // With the default minimum of 0, the slider spans 0 to 2.
        difficulty.maxValue = 2;
        IntervalSliderController interval = Add<IntervalSliderController>(slider);
        // The new slider value is discarded; IntervalSliderController.SliderChangedValue is called
        // with no argument.
        difficulty.onValueChanged.AddListener(_ => interval.SliderChangedValue());

        GameObject research = Hidden(ButtonObj("ResearchButton", t, "Play_Research"));
        GameObject scraps = Obj("ScrapsAmount", t);
        GameObject back = BackButton("PlayBackButton", t), play = ButtonObj("PlayButton", t, "Play_Play");
        PlayUIManager menu = Add<PlayUIManager>(root, "CamPos", PlayPos, "backButton", back,
            "demoButton", Hidden(ButtonObj("PlayDemoButton", t, "Play_DemoOnly")),
            "missionDiffecultyText", TextObj("MissionDifficultyText", t, fontOnly: true), "missionDiffecultySlider", interval,
            "missionText", TextObj("MissionNameText", t, fontOnly: true), "missionDescText", TextObj("MissionDescText", t, fontOnly: true),
            "playButton", play, "researchButton", research,
            "costText", TextObj("MissionCostText", research.transform), "scrapsAmountUI", scraps);
        On(back, menu.BackButton);
        On(play, menu.PlayButton);
        On(research, menu.ResearchMission);
        On(ButtonObj("NextMissionButton", t), menu.NextMission);
        On(ButtonObj("PreviousMissionButton", t), menu.PreviousMission);
        On(ButtonObj("ResetModifiersButton", t), menu.ResetModifiers);
        Add<MetaEconomyUISystem>(root, "metaTextsList", List(TextObj("PlayMetaPointsText", scraps.transform)));

        GameObject board = Obj("Leaderboard", t);
        var rows = new List<GameObject>();
        // Eight rows named LeaderboardRow1 to LeaderboardRow8. A ninth row for the player's own
        // entry is made separately below.
        for (int i = 1; i <= 8; i++) rows.Add(LeaderboardRow("LeaderboardRow" + i, board.transform));
        Add<GameLeaderboardUIManager>(board, "leaderboardFailedToLoadText", Hidden(Label("LeaderboardFailedText", board.transform, "Leaderboard_Failed")),
            "leaderboardEmptyText", Hidden(Label("LeaderboardEmptyText", board.transform, "Leaderboard_Empty")),
            "leaderboardUIContainersList", rows, "userLeaderboardUIContainers", LeaderboardRow("LeaderboardUserRow", board.transform));
        return root;
    }

    static GameObject LeaderboardRow(string name, Transform parent)
    {
        // Every row starts hidden. Its username uses legacy UnityEngine.UI.Text, while rank and
        // score use TextMeshPro.
        GameObject row = Hidden(Obj(name, parent));
        Add<LeaderboardUIContainer>(row, "username", Obj(name + "Name", row.transform).AddComponent<UnityEngine.UI.Text>(),
            "userAvatar", Obj("Avatar", row.transform).AddComponent<RawImage>(), "rank", TextObj(name + "Rank", row.transform),
            "score", TextObj(name + "Score", row.transform), "userImage", Obj("UserMarker", row.transform).AddComponent<Image>());
        return row;
    }

    // ---- J8: reward toggles ("modifiers") ----
    static GameObject BuildToggles(GameData data)
    {
        GameObject root = ScreenRoot("ToggleCanvas", TogglePos);
        Transform t = root.transform;
        GameObject buttons = Obj("ToggleButtonsPanel", t);
        GameObject researchPanel = Hidden(Obj("ToggleResearchPanel", t));
        Label("ToggleResearchText", researchPanel.transform, "Toggle_Research");
        GameObject researchButton = ButtonObj("ToggleResearchButton", researchPanel.transform);
        GameObject scraps = Obj("ToggleScrapsAmount", t);
        GameObject back = BackButton("ToggleBackButton", t), apply = ButtonObj("ToggleApplyButton", buttons.transform, "Toggle_Apply");
        ToggleResearchUIManager menu = Add<ToggleResearchUIManager>(root, "CamPos", TogglePos, "backButton", back,
            "applyButton", apply,
            "rewardsCountText", TextObj("ToggledRewardsCountText", t),
            "playRewardsActivated", Label("ModifiersActiveText", t, "Toggle_ModifiersActive"),
            "playRewardsDeActivated", Label("AllRewardsOnText", t, "Toggle_AllRewardsOn"),
            "researchCost", 200, "costText", TextObj("ToggleCostText", researchButton.transform),
            "buttonsPanel", buttons, "ResearchPanel", researchPanel, "ResearchButton", researchButton,
            "scrapsAmountUI", scraps, "demoButton", Hidden(ButtonObj("ToggleDemoButton", t, "Toggle_DemoOnly")));
        Add<MetaEconomyUISystem>(root, "metaTextsList", List(TextObj("ToggleMetaPointsText", scraps.transform)));
        On(back, menu.BackButton);
        On(apply, menu.ApplyButton);
        On(researchButton, menu.ResearchSystem);
        On(ButtonObj("ToggleAllButton", buttons.transform), menu.ToggleAllButton);
        On(ButtonObj("ToggleNoneButton", buttons.transform), menu.ToggleNoneButton);

        // One toggle per reward: Apply needs RewardDataStore.MinToggableRewards (5) toggled controllers.
        Transform grid = Obj("RewardToggles", t).transform;
        // Each ToggleRewardController gets a one-element list holding its reward, a Lock child,
        // and a CanvasGroup. The button it sits on is also the rewardButton it toggles.
        foreach (Reward reward in data.Rewards)
        {
            GameObject toggle = ButtonObj("Toggle_" + reward.name, grid);
            On(toggle, Add<ToggleRewardController>(toggle, "rewardsList", List(reward), "rewardLock", Obj("Lock", toggle.transform),
                "canvasGroup", toggle.AddComponent<CanvasGroup>(), "rewardButton", toggle).ToggleReward);
        }
        return root;
    }

    // ---- J10, J11: the lab's upgrade tree ----
    static GameObject BuildTree(GameData data)
    {
        GameObject root = ScreenRoot("UpgradeTree", TreePos);
        GameObject meta = Obj("LabMetaPoints", root.transform);
        // With active true, the tree's back button is shrunk to zero scale instead of being
        // deactivated.
        GameObject back = BackButton("TreeBackButton", root.transform, active: true);
        On(back, Add<UpgradeTreeManager>(root, "backButton", back,
            "RarityObject", Obj("RarityLegend", root.transform), "MetaPointsObject", meta, "TreeCamPos", TreePos,
            "nodeActiveLayerMask", (LayerMask)~(1 << NodeLayer), "nodeDeactiveLayerMask", (LayerMask)(-1),
            "zoomInOffset", new Vector3(3, 0, 0), "zoomInSize", 5f).DeActivateTree);
        Add<MetaEconomyUISystem>(meta, "metaTextsList", List(TextObj("LabMetaPointsText", meta.transform)));

        // The nodes in a row 6 apart round the tree's centre, chained in tree order: each needs the previous one's main reward.
        UpgradeTreeNode previous = null;
        for (int i = 0; i < data.TreeNodeRewards.Count; i++)
        {
            // Centres the row on the tree root. With 3 nodes, (3 - 1) / 2 = 1, so i = 0, 1 and 2
            // give x = -6, 0 and 6; with 1 node x is 0.
            Vector3 position = new Vector3(6 * (i - (data.TreeNodeRewards.Count - 1) / 2f), 0, 0);
            // Nodes are named NodeA, NodeB, NodeC and so on from the letter offset, and their base
            // values rise by 0.5 from 1 (1, 1.5, 2 for three nodes).
            previous = TreeNode("Node" + (char)('A' + i), root.transform, position, 1f + 0.5f * i, previous, data.TreeNodeRewards[i]);
        }
        return root;
    }

    static UpgradeTreeNode TreeNode(string name, Transform parent, Vector3 localPos, float baseValue, UpgradeTreeNode previous, List<Reward> rewards)
    {
        GameObject node = Obj(name, parent);
        // The node goes on NodeLayer, which is the one layer the tree's active mask leaves out.
        // Its 3 by 3 box collider is passed as activateCollider.
        node.layer = NodeLayer;
        node.transform.localPosition = localPos;
        BoxCollider2D collider = node.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(3, 3);
        node.AddComponent<ObjectTriggersController>();

        GameObject canvas = Obj(name + "Canvas", node.transform);
        GameObject deactive = Obj("ClosedContent", canvas.transform);
        // The main reward slot sits in the closed content with no collider (clickable false).
        GameObject mainReward = RewardSlot("MainReward", deactive.transform, Vector3.zero, false);
        GameObject activePrice = Obj("ClosedPricePanel", deactive.transform);
        // One lock per reward, parented to the canvas rather than to the open or closed content,
        // so switching between those two does not hide the locks.
        var locks = rewards.Select((r, i) => Obj("Lock" + i, canvas.transform)).ToList();

        GameObject active = Obj("OpenContent", canvas.transform);
        // Open-state slots step 1.5 apart from x = -1.5, so three rewards sit at -1.5, 0 and 1.5,
        // at y -2.5 and z -1.
        var slots = rewards.Select((r, i) => RewardSlot("RewardSlot" + i, active.transform, new Vector3(-1.5f + 1.5f * i, -2.5f, -1), true)).ToList();
        GameObject video = Obj("VideoPanel", active.transform);
        Add<PanelVideoPlayer>(video, "videoPlayer", Obj("Video", video.transform).AddComponent<VideoPlayer>());
        GameObject stats = Obj("StatsPanel", active.transform);
        var statRows = new List<UpgradeTreeStat>();
        // One row per StatTypes value, each with a localized label ID "Lab_Stat_" plus the type
        // and exactly five bar images.
        foreach (StatTypes type in Enum.GetValues(typeof(StatTypes)))
        {
            GameObject row = Obj("Stat_" + type, stats.transform);
            Label(type + "Label", row.transform, "Lab_Stat_" + type);
            statRows.Add(Add<UpgradeTreeStat>(row, "statType", type,
                "statBars", Enumerable.Range(0, 5).Select(b => Obj("Bar" + b, row.transform).AddComponent<Image>()).ToList()));
        }
        GameObject desc = Obj("DescPanel", active.transform);
        // The unlock button calls ButtonPressed and the back button calls DeactivateNode, both on
        // this node's own component.
        GameObject unlock = ButtonObj(name + "UnlockButton", active.transform), back = ButtonObj(name + "BackButton", active.transform);
        GameObject price = Obj("PricePanel", active.transform);

        // The closed price panel and text belong to the closed content, while the unlock price
        // panel belongs to the open content, so each state carries its own price display.
        UpgradeTreeNode component = Add<UpgradeTreeNode>(node, "nodeBaseValue", baseValue, "previousUpgradeTreeNode", previous,
            "upgradeTreeMainReward", mainReward, "nodeRewardsList", rewards, "upgradeTreeRewardsList", slots, "LocksList", locks,
            "activeNodeContent", active, "deactiveNodeContent", deactive, "activateCollider", collider,
            "canvasGroup", canvas.AddComponent<CanvasGroup>(), "panelVideoPlayer", video,
            "nodeTitle", TextObj(name + "Title", active.transform, fontOnly: true), "nodeDesc", TextObj(name + "Desc", desc.transform, fontOnly: true),
            "upgradeTreeStatsController", Add<UpgradeTreeStatsController>(stats, "upgradeTreeStatsList", statRows),
            "unlockButton", unlock, "unlockButtonText", TextObj(name + "UnlockText", unlock.transform),
            "unlockButtonPricePanel", price, "unlockPriceText", TextObj(name + "Price", price.transform),
            "unlockActiveButtonPricePanel", activePrice, "unlockActivePriceText", TextObj(name + "ClosedPrice", activePrice.transform),
            "backButton", back);
        On(unlock, component.ButtonPressed);
        On(back, component.DeactivateNode);
        return component;
    }

    static GameObject RewardSlot(string name, Transform parent, Vector3 localPos, bool clickable)
    {
        GameObject slot = Obj(name, parent);
        slot.transform.localPosition = localPos;
        // Only clickable slots get a collider, 1.2 by 1.2 units.
        if (clickable) slot.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        Add<UpgradeTreeReward>(slot, "rewardLock", Obj("Lock", slot.transform), "rewardShowcaseObject", Obj("Showcase", slot.transform),
            "rewardArrowObject", Obj("Arrow", slot.transform));
        return slot;
    }

    // ---- J13-J16, J18: options ----
    static GameObject BuildOptions()
    {
        GameObject root = ScreenRoot("OptionsCanvas", OptionPos);
        Transform t = root.transform;
        Slider master = VolumeSlider("MasterVolume", t), music = VolumeSlider("MusicVolume", t), sfx = VolumeSlider("SFXVolume", t);
        GameObject apply = ButtonObj("OptionsApplyButton", t), back = BackButton("OptionsBackButton", t), reset = ButtonObj("ResetProgressButton", t),
            confirm = ButtonObj("ConfirmResetButton", t), skipOff = ButtonObj("SkipBossOffButton", t, "Options_SkipBossOff"),
            skipOn = ButtonObj("SkipBossOnButton", t, "Options_SkipBossOn");
        // Four fixed resolutions, three screen modes and four languages. OptionMenuManager cycles
        // through them with the left and right buttons.
        OptionMenuManager options = Add<OptionMenuManager>(root, "OptionCamPos", OptionPos, "canvasGroup", root.AddComponent<CanvasGroup>(),
            "resolutions", List(Res(1280, 720), Res(1600, 900), Res(1920, 1080), Res(2560, 1440)),
            "screenModesList", List(Mode("Options_Fullscreen", FullScreenMode.ExclusiveFullScreen),
                Mode("Options_Borderless", FullScreenMode.FullScreenWindow), Mode("Options_Windowed", FullScreenMode.Windowed)),
            "languagesList", List(Lang("Options_English", Languages.English), Lang("Options_ChineseSimplified", Languages.ChineseSimplified),
                Lang("Options_ChineseTraditional", Languages.ChineseTraditional), Lang("Options_Russian", Languages.Russian)),
            "resolutionText", TextObj("ResolutionText", t), "screenModeText", TextObj("ScreenModeText", t, fontOnly: true),
            "languageText", TextObj("LanguageText", t, fontOnly: true),
            "MasterAudioSlider", master, "MusicAudioSlider", music, "SFXAudioSlider", sfx,
            "applyButton", apply, "backButton", back, "ResetButton", reset, "ApplyResetButton", confirm,
            "activateSkipBossButton", skipOff, "deactivateSkipBossButton", skipOn);
        On(apply, options.ApplySettingsButton);
        On(back, options.BackButton);
        // ResetProgressButton calls ResettButton; the separate confirm button calls
        // ApplyResettButton.
        On(reset, options.ResettButton);
        On(confirm, options.ApplyResettButton);
        // Note the crossed names: the button named SkipBossOff calls ActivateSkipBoss and is
        // stored as activateSkipBossButton, and SkipBossOn calls DeActivateSkipBoss.
        On(skipOff, options.ActivateSkipBoss);
        On(skipOn, options.DeActivateSkipBoss);
        On(ButtonObj("ResolutionLeftButton", t), options.LeftResolution);
        On(ButtonObj("ResolutionRightButton", t), options.RightResolution);
        On(ButtonObj("ScreenModeLeftButton", t), options.LefScreenMode);
        On(ButtonObj("ScreenModeRightButton", t), options.RighScreenMode);
        On(ButtonObj("LanguageLeftButton", t), options.LeftLanguage);
        On(ButtonObj("LanguageRightButton", t), options.RightLanguage);
        // As with the difficulty slider, the slider value is dropped; each handler is called with
        // no argument.
        master.onValueChanged.AddListener(_ => options.MasterAudioSliderChanged());
        music.onValueChanged.AddListener(_ => options.MusicAudioSliderChanged());
        sfx.onValueChanged.AddListener(_ => options.SFXAudioSliderChanged());
        return root;
    }

    static Slider VolumeSlider(string name, Transform parent)
    {
        GameObject go = Obj(name + "Slider", parent);
        Slider slider = go.AddComponent<Slider>();
        // AudioUISlider gets both the slider and a percent text that is a child of the slider's
        // object.
        Add<AudioUISlider>(go, "sliderPercent", TextObj(name + "Percent", go.transform), "slider", slider);
        return slider;
    }

    /// <summary>
    /// Only width and height are set; every other Resolution field keeps its default.
    /// </summary>
    static Resolution Res(int width, int height) => new Resolution { width = width, height = height };
    static ScreenMode Mode(string id, FullScreenMode mode) => new ScreenMode { Text = id, screenMode = mode };
    static LanguageOption Lang(string id, Languages language) => new LanguageOption { Text = id, Language = language };

    // ---- J17: controls, rows made from the prefab when the menu first opens (ControlRowWiring names and wires each) ----
    static GameObject BuildControls()
    {
        // Built once and kept in a static field. ControlUIManager receives it as
        // controlsContainerObject and makes the rows from it.
        if (controlsRowPrefab == null)
        {
            controlsRowPrefab = Host.CreatePrefab("ControlsContainer");
            TextMeshProUGUI title = TextObj("ControlTitle", controlsRowPrefab.transform);
            GameObject key = ButtonObj("ControlKeyButton", controlsRowPrefab.transform);
            Add<ControlUIContainer>(controlsRowPrefab, "containerTitle", title, "containerKeyCode", TextObj("ControlKey", key.transform),
                "containerKeyCodeButton", key);
            controlsRowPrefab.AddComponent<ControlRowWiring>();
            FillAll(controlsRowPrefab);
        }

        GameObject root = ScreenRoot("ControlsCanvas", ControlsPos);
        GameObject back = BackButton("ControlsBackButton", root.transform), apply = ButtonObj("ControlsApplyButton", root.transform);
        ControlUIManager controls = Add<ControlUIManager>(root, "OptionCamPos", ControlsPos, "backButton", back,
            "ApplyButton", apply, "ControlsContainerParent", Obj("ControlRows", root.transform), "controlsContainerObject", controlsRowPrefab);
        On(back, controls.BackButton);
        On(apply, controls.ApplyControlsValues);
        On(ButtonObj("ControlsResetButton", root.transform), controls.ResetButton);
        return root;
    }

    // ---- J19: changelog ----
    static GameObject BuildChangeLog()
    {
        GameObject root = ScreenRoot("ChangeLogCanvas", ChangeLogPos);
        GameObject scroll = Obj("ChangeLogScroll", root.transform);
        ScrollRect rect = scroll.AddComponent<ScrollRect>();
        // Only a vertical scrollbar is assigned; the ScrollRect has no content or viewport set
        // here.
        rect.verticalScrollbar = Obj("Scrollbar", scroll.transform).AddComponent<Scrollbar>();
        Add<ChangeLogUIController>(root, "camPos", ChangeLogPos, "backButton", BackButton("ChangeLogBackButton", root.transform),
            "textAsset", new TextAsset("v0.9\n- Lab upgrade tree\n- Reward toggles\n- Leaderboards"),
            "changeLogText", TextObj("ChangeLogText", scroll.transform), "scrollRect", rect);
        return root;
    }

    // ---- J23: the lab sandbox (build grid round the origin) ----
    static GameObject BuildLabSandbox(GameData data, Camera camera)
    {
        GameObject root = Obj("LabSandbox");
        GameObject area = Obj("BuildArea", root.transform);
        area.layer = SandboxLayer;
        // The build area's collider is 12 by 12 on SandboxLayer at z 1, centred on the origin
        // behind the holograms.
        area.transform.position = new Vector3(0, 0, 1);
        area.AddComponent<BoxCollider2D>().size = new Vector2(12, 12);
        GameObject holder = Obj("CoresHolder", root.transform);
        var holograms = new List<Transform>();
        // A 5 by 5 grid of 25 hologram transforms at integer offsets from -2 to 2, matching the
        // snappingDistance of 1 given to the builder.
        for (int x = -2; x <= 2; x++)
            for (int y = -2; y <= 2; y++)
            {
                GameObject hologram = Obj("Hologram_" + x + "_" + y, holder.transform);
                hologram.transform.localPosition = new Vector3(x, y, 0);
                hologram.AddComponent<SpriteRenderer>();
                holograms.Add(hologram.transform);
            }

        GameObject canvas = Obj("LabCanvas", root.transform);
        // The allowed mask is (1 << 9) | (1 << 6) = 512 + 64 = 576, which covers the sandbox layer
        // and the core layer.
        MenuBuildingManager builder = Add<MenuBuildingManager>(root, "cam", camera, "allowedLayerMask", (LayerMask)((1 << SandboxLayer) | (1 << CoreLayer)),
            "coresHolder", holder.transform, "snappingDistance", 1f, "hologramTransforms", holograms);
        GameObject categories = Obj("CategoryPanel", canvas.transform), picks = Obj("PicksPanel", canvas.transform);
        // The pieces that the menu scene can hold: Fuel, Drones and Pack need a mission's managers.
        List<GameObject> Picks(params string[] cores) => cores.Select(name =>
        {
            GameObject pick = ButtonObj("Pick_Core_" + name, picks.transform);
            // Each pick's lock starts hidden.
            Add<PickButton>(pick, "button", pick, "lockImage", Hidden(Obj("Lock", pick.transform)));
            On(pick, () => builder.SpawnShipPiece(data.Cores[name]));
            return pick;
        }).ToList();
        // Turret picks start visible and effect picks start hidden. LabCanvas receives both lists
        // to switch between them.
        List<GameObject> turrets = Picks("Gatling", "Cannon"), effects = Picks("Shield", "Wall", "Chip_Piercing", "Mines");
        effects.ForEach(x => x.SetActive(false));
        GameObject playStop = ButtonObj("PlayStopButton", canvas.transform), delete = ButtonObj("DeleteButton", canvas.transform),
            deleteAll = ButtonObj("DeleteAllButton", canvas.transform), turretsButton = ButtonObj("TurretsButton", categories.transform),
            effectsButton = ButtonObj("EffectsButton", categories.transform);
        LabCanvas lab = Add<LabCanvas>(canvas, "menuBuildingManager", builder, "categoryPanelCG", categories.AddComponent<CanvasGroup>(),
            "picksPanelCG", picks.AddComponent<CanvasGroup>(), "turretsButtonsObj", turrets, "effectsButtonsObj", effects,
            "deleteButton", delete, "resetButton", deleteAll, "playStopButton", playStop,
            "playStopImage", playStop.GetComponent<Image>(), "playSprite", new Sprite { name = "Play" }, "stopSprite", new Sprite { name = "Stop" });
        // The builder is made before LabCanvas, because LabCanvas needs it, so the builder's
        // reference back to the canvas can only be set afterwards.
        Set(builder, "labCanvas", lab);
        On(delete, lab.ToggleDeleteMode);
        On(deleteAll, lab.DeleteAll);
        On(playStop, lab.TogglePlayStop);
        On(turretsButton, lab.ShowTurrets);
        On(effectsButton, lab.ShowEffects);
        return root;
    }

    // ---- placeholders ----
    static GameObject ScreenRoot(string name, Vector3 position)
    {
        // Only the world position is set; screen roots have no Canvas component here.
        GameObject root = Obj(name);
        root.transform.position = position;
        return root;
    }

    // A text set by the game's code; fontOnly adds the font swap on language change.
    static TextMeshProUGUI TextObj(string name, Transform parent, bool fontOnly = false)
    {
        GameObject go = Obj(name, parent);
        TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
        // Plain TextObj calls add only the TextMeshPro component; text that the game code sets in
        // other languages needs fontOnly for the font swap.
        if (fontOnly) go.AddComponent<LocalizationFontActivator>();
        return text;
    }

    // A static text: its ID is read through LocalizationTextActivator.
    static GameObject Label(string name, Transform parent, string id)
    {
        // Built without fontOnly, so a label carries LocalizationTextActivator only.
        GameObject go = TextObj(name, parent).gameObject;
        Add<LocalizationTextActivator>(go, "IDString", id);
        return go;
    }

    static GameObject ButtonObj(string name, Transform parent, string labelId = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        // With no labelId, the button gets no text child; otherwise its text child is named after
        // the button plus "Text".
        if (labelId != null) Label(name + "Text", go.transform, labelId);
        return go;
    }

    // Back buttons appear when the camera arrives; the lab's one is scaled in instead.
    static GameObject BackButton(string name, Transform parent, bool active = false)
    {
        GameObject go = ButtonObj(name, parent, "Menu_Back");
        // Every back button starts non-interactable. Inactive ones are hidden with
        // SetActive(false); the active variant stays enabled at zero scale.
        go.GetComponent<Button>().interactable = false;
        if (active) go.transform.localScale = Vector3.zero;
        else go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The object must already carry a Button, as every ButtonObj does; GetComponent returns null
    /// otherwise and the AddListener call throws.
    /// </summary>
    static void On(GameObject button, UnityAction click) => button.GetComponent<Button>().onClick.AddListener(click);

    /// <summary>
    /// Returns the same object, so hiding can wrap a creation call inline.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // Fill again for the blanks Fill itself adds (their own fields).
    static void FillAll(GameObject root)
    {
        // Always exactly three passes, whether or not a pass added anything.
        for (int i = 0; i < 3; i++) Fill(root);
    }
}
