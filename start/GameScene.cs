/*
 * Builds the whole GameScene hierarchy inside one Host.Build callback: the manager objects, then
 * the camera with its background and build-mode pointer area, the player ship with its core grid,
 * drones and arrows, and finally the HUD canvas with its reward, pause, game over and loading
 * panels. Components are configured by field name and value pairs passed to SceneKit's Add and
 * Set. Manager references made first (game, mission, time, cores, drones, reward) are kept in
 * locals and handed to the UI built later, so the manager section has to come before the HUD. At
 * the end, each of the five root objects is filled and then set active. The small helpers put
 * every UI object on the UI layer, ArrowPrefab caches two prefabs in static fields, and
 * ShipDecorations points the persistent decoration manager at the new core grid.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The GameScene as the editor lays it out: the match managers and AI spawners, the player ship, the main
/// camera, the HUD and the menus (loading, rewards, pause, game over). The persistent stores, the pool and its
/// prefabs come from IntroScene; GameMissionManager instantiates the mission's mode prefab under itself. The buttons
/// and sliders call the methods that the editor wires to them; the reward cards are wired by the game itself.
/// Creation order is the Awake order: GameHeatManager and InGameEconomySystem come before the UI that
/// subscribes to them.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Layer indices behind the masks built below; 5 is Unity's built-in UI layer, and
    /// RadarIconsLayer is the only layer the radar masks switch on or off.
    /// </summary>
    private const int PlayerLayer = GameData.PlayerLayer, UILayer = 5, RadarIconsLayer = 11;
    private const int PointerAreaLayer = 12; // the build-mode pointer area: hit by the building raycasts only
    /// <summary>
    /// Static caches: ArrowPrefab builds each arrow prefab on the first scene build, and later
    /// builds reuse the object these fields still hold.
    /// </summary>
    private static GameObject mainArrowPrefab, arrowPrefab;

    /// <summary>
    /// Of the game data, this build reads only the radar configuration (ClosestRadar) and the
    /// loading tips.
    /// </summary>
    public static void Build(GameData data) => Host.Build(() =>
    {
        // The project's collision matrix: the pointer area touches nothing, only raycasts see it.
        for (int layer = 0; layer < 32; layer++) Physics2D.IgnoreLayerCollision(PointerAreaLayer, layer);

        // ---- managers ----
        GameObject managers = Obj("GameManagers");
        Transform m = managers.transform;
        Add<GameHeatManager>(Obj("GameHeatManager", m));
        Add<InGameEconomySystem>(Obj("InGameEconomySystem", m));
        // Kept for the pause and game over buttons, which call its methods directly.
        GameManager gameManager = Add<GameManager>(Obj("GameManager", m));
        // Kept so the mission timer panel built in the HUD section can be handed to it with Set.
        GameMissionManager missionManager = Add<GameMissionManager>(Obj("GameMissionManager", m));
        Add<InputManager>(Obj("InputManager", m));
        // The component already exists here, so its timer text is supplied later with Set rather
        // than at Add time.
        GameTimeManager timeManager = Add<GameTimeManager>(Obj("GameTimeManager", m));
        Add<RatingSystemManager>(Obj("RatingSystemManager", m));
        // RewardSystemManager and ScrapsManager both get the same radar configuration; the
        // returned reference is what the recycle button calls.
        RewardSystemManager rewardManager = Add<RewardSystemManager>(Obj("RewardSystemManager", m), "radarConfiguration", data.ClosestRadar);
        Add<ScrapsManager>(Obj("ScrapsManager", m), "radarConfiguration", data.ClosestRadar);
        Add<PlayerRewardsManager>(Obj("PlayerRewardsManager", m));
        Add<PlayerTurretManager>(Obj("PlayerTurretManager", m));
        // Kept so the HQ drone turret and the drone counters, built later, can be wired into it.
        PlayerDronesManager dronesManager = Add<PlayerDronesManager>(Obj("PlayerDronesManager", m));
        Add<MinesManager>(Obj("MinesManager", m));
        Add<AIWaveSpawner>(Obj("AIWaveSpawner", m));
        Add<AIPatrolSpawner>(Obj("AIPatrolSpawner", m));
        Add<AISwarmingSpawner>(Obj("AISwarmingSpawner", m));
        Add<AIBossSpawner>(Obj("AIBossSpawner", m));

        // ---- main camera ----
        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        // At z -10 the orthographic camera looks toward +z, onto the play plane at z 0.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera cam = cameraObject.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 10;
        cam.clearFlags = CameraClearFlags.SolidColor;
        // radarIcons is bit 11 (2048); everything is -1, so every bit is set.
        LayerMask radarIcons = 1 << RadarIconsLayer, everything = -1;
        // Worked masks: radarOn is bits 11 and PlayerLayer; radarOff is -1 with bit 11 cleared, so
        // everything except radar icons; buildingModeOn shows only the player and UI layers.
        Add<CameraManager>(cameraObject, "cam", cam, "StartingZoomOut", 10f, "zoomOutPerOneSize", 0.5f, "lerpingSpeed", 5f,
            "delta", new Vector3(0, 0, -10), "buildModeHight", 8f, "radarOnHight", 40f, "radarOffHight", 10f, "radarTransitionHight", 25f,
            "radarOn", (LayerMask)(radarIcons | 1 << PlayerLayer), "radarOff", (LayerMask)(everything & ~radarIcons),
            "buildingModeOn", (LayerMask)(1 << PlayerLayer | 1 << UILayer));
        Add<GameCameraManager>(cameraObject);
        // Two presets of three colours each; each Color literal has alpha 1 by default.
        Add<BackgroundColorChanger>(cameraObject, "mainCamera", cam, "backgroundColorPresetsList", List(
            new BackgroundColorPreset { colorsList = List(new Color(0.05f, 0.05f, 0.15f), new Color(0.15f, 0.05f, 0.2f), new Color(0.3f, 0.05f, 0.1f)) },
            new BackgroundColorPreset { colorsList = List(new Color(0.02f, 0.1f, 0.12f), new Color(0.1f, 0.15f, 0.05f), new Color(0.25f, 0.1f, 0.02f)) }));
        GameObject background = Obj("Background", cameraObject.transform);
        // Local z 20 under a camera at world z -10 puts the background at world z 10, behind the z
        // 0 play plane.
        background.transform.localPosition = new Vector3(0, 0, 20);
        background.AddComponent<MeshRenderer>();
        Add<BackgroundsManager>(background, "movingSpeed", 0.01f);
        GameObject pointerArea = Obj("BuildModePointerArea", cameraObject.transform);
        pointerArea.layer = PointerAreaLayer;
        // Parented to the camera, this 1000 by 1000 box follows the view, so a building raycast
        // that misses the ship still hits this layer, which is included in allowedLayerMask.
        pointerArea.AddComponent<BoxCollider2D>().size = new Vector2(1000, 1000);

        // ---- the player ship ----
        GameObject player = Obj("Player");
        player.layer = PlayerLayer;
        player.tag = GameData.PlayerTag;
        Add<PlayerManager>(player);
        Add<PlayerMovement>(player);
        Add<PlayerEngineBoostController>(player);
        Add<PlayerCenterRadar>(player);
        GameObject ship = Obj("Ship", player.transform); // the core grid: the 2x2 HQ at (0..1, 0..1), centred on the player
        ship.layer = PlayerLayer;
        // The HQ cells sit at 0 and 1 on each axis, so their centre is at 0.5; shifting the grid
        // by -0.5 puts that centre on the player's origin.
        ship.transform.localPosition = new Vector3(-0.5f, -0.5f, 0);
        // The SortingGroup makes the ship's pieces sort together on the Blocks sorting layer.
        ship.AddComponent<SortingGroup>().sortingLayerName = "Blocks";
        PlayerCoresManager coresManager = Add<PlayerCoresManager>(ship);
        GameObject holograms = Obj("BuildingHolograms", ship.transform);
        // Three hidden placeholder backgrounds, passed to the building manager as its first,
        // second and third empty core background.
        GameObject[] emptyBackgrounds = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            emptyBackgrounds[i] = Obj("EmptyCoreBackground" + (i + 1), ship.transform);
            emptyBackgrounds[i].AddComponent<SpriteRenderer>();
            emptyBackgrounds[i].SetActive(false);
        }
        // Raycasts may hit only the player layer or the pointer area; Holder is the shifted grid,
        // so placed pieces share its offset.
        Add<PlayerBuildingManager>(Obj("BuildingManager", player.transform), "cam", cam,
            "allowedLayerMask", (LayerMask)(1 << PlayerLayer | 1 << PointerAreaLayer), "Holder", ship.transform,
            "shipHolegramsParent", holograms, "snappingDistance", 0.75f, "emptyFirstCoreBackground", emptyBackgrounds[0],
            "emptySecondCoreBackground", emptyBackgrounds[1], "emptyThirdCoreBackground", emptyBackgrounds[2]);
        GameObject hqDrones = Obj("HQDrones", player.transform); // moved under the HQ core when it is built
        hqDrones.AddComponent<SpriteRenderer>();
        List<Transform> docks = new List<Transform>();
        // Four docks, one on each diagonal: (1,1) times 0.75 gives (0.75, 0.75). The number in
        // each name is taken from docks.Count before the add, so the docks are named 1 to 4.
        foreach (Vector2 at in new[] { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, -1) })
        {
            Transform dock = Obj("DroneDock" + (docks.Count + 1), hqDrones.transform).transform;
            dock.localPosition = at * 0.75f;
            docks.Add(dock);
        }
        // The turret targets enemies; the same controller is later given to PlayerDronesManager.
        DroneTurretController droneTurret = Add<DroneTurretController>(hqDrones, "dronesSpawnPointsList", docks,
            "turretTargetDetectionType", DetectionType.Enemy);
        // Unity sends 2D trigger callbacks only when a Rigidbody2D is involved; a kinematic body
        // lets this radius-1 trigger move with the player without reacting to physics forces.
        GameObject mapNodesTrigger = Obj("MapNodesTrigger", player.transform);
        CircleCollider2D mapCollider = mapNodesTrigger.AddComponent<CircleCollider2D>();
        mapCollider.isTrigger = true;
        mapCollider.radius = 1;
        mapNodesTrigger.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // Two event types make up the easy pool; the easyEvents position list starts empty.
        Add<MapNodesManager>(mapNodesTrigger, "easyEventsType", List(PrefabTypes.MapEvents_Empty, PrefabTypes.MapEvents_AsteroidField),
            "easyEvents", new List<Vector3>());
        // Both prefabs come from the static cache, so only the first build creates them.
        Add<PlayerArrowsManager>(Obj("Arrows", player.transform), "MainArrowObject", ArrowPrefab(ref mainArrowPrefab, "MainArrow"),
            "ArrowObject", ArrowPrefab(ref arrowPrefab, "Arrow"));

        // ---- HUD ----
        GameObject canvas = Obj("GameCanvas");
        canvas.AddComponent<RectTransform>();
        canvas.layer = UILayer;
        Add<HideUI>(canvas, "canvasGroup", canvas.AddComponent<CanvasGroup>(), "toggleHideUI", KeyCode.F1); // developer key: hide the UI
        // HUD holds the in-match readouts; the reward, pause, game over and loading panels are
        // separate children of the canvas.
        Transform hud = Ui("HUD", canvas.transform);
        // The heat bar stays outside the mission panel: it subscribes in Awake and unsubscribes in OnDisable, so it
        // would stop for good once LoadMissionData hides the panel.
        Transform heatBar = Ui("HeatBar", hud);
        // The fill image is created as the heat bar's child and passed in as heatBarsImage.
        Add<GameHeatUIManager>(heatBar.gameObject, "heatBarsImage", MakeImage("HeatFill", heatBar));
        GameObject timerPanel = Ui("MissionTimerPanel", hud).gameObject;
        GameObject timer = Ui("Timer", timerPanel.transform).gameObject;
        // The timer text is a child of the Timer object, which itself sits inside the timer panel.
        Set(timeManager, "inGameTimer", MakeText("Timer", timer.transform));
        GameObject distance = Ui("DistanceCounter", timerPanel.transform).gameObject;
        Add<DistancePanelController>(distance, "distanceText", MakeText("Distance", distance.transform));
        Label("DistanceLabel", distance.transform, "InGame_Distance");
        GameObject bossTimer = Ui("BossTimer", timerPanel.transform).gameObject;
        Add<BossTimerUIController>(bossTimer, "bossFillerImage", MakeImage("BossFill", bossTimer.transform));
        Label("BossLabel", bossTimer.transform, "InGame_Boss");
        // The mission manager gets the panel, its three children, and two background images
        // created inline as further children of the panel.
        Set(missionManager, "GameMissionTimerPanel", timerPanel, "gameTimer", timer, "gameDistanceCounter", distance,
            "gameBossTimer", bossTimer, "fullBarBackground", MakeImage("FullBarBackground", timerPanel.transform).gameObject,
            "timerBackground", MakeImage("TimerBackground", timerPanel.transform).gameObject);

        GameObject xpBar = Ui("XPBar", hud).gameObject;
        // The slider lives on a child object, XPSlider, while the UI system sits on the bar
        // itself.
        Add<InGameEconomyUISystem>(xpBar, "XPSlider", Ui("XPSlider", xpBar.transform).gameObject.AddComponent<Slider>());
        Label("XPLabel", xpBar.transform, "InGame_XP");

        GameObject coresUI = Ui("CoresUI", hud).gameObject;
        Label("CoresLabel", coresUI.transform, "InGame_Cores");
        // PlayerCoresManager sits on the ship, so its UI references are supplied here afterwards.
        Set(coresManager, "coresUI", coresUI, "coresBuildCountText", MakeText("CoresCount", coresUI.transform));

        GameObject dronesUI = Ui("HQDronesUI", hud).gameObject;
        Label("HQDronesLabel", dronesUI.transform, "InGame_Drones");
        // Four count texts: scrapper, attack and engineer drones, plus the total.
        Set(dronesManager, "droneTurretController", droneTurret, "dronesHQUI", dronesUI,
            "scrapperDronesCountText", MakeText("ScrapperDrones", dronesUI.transform), "attackDronesCountText", MakeText("AttackDrones", dronesUI.transform),
            "engineerDronesCountText", MakeText("EngineerDrones", dronesUI.transform), "totalDronesCount", MakeText("TotalDrones", dronesUI.transform));

        GameObject stats = Ui("StatsPanel", hud).gameObject;
        Add<PlayerStatsUIController>(stats, "shipSpeedText", MakeText("ShipSpeed", stats.transform), "shipBoostText", MakeText("ShipBoost", stats.transform),
            "partDamageText", MakeText("PartDamage", stats.transform), "partRangeText", MakeText("PartRange", stats.transform),
            "partRateText", MakeText("PartFireRate", stats.transform), "partHealthText", MakeText("PartHealth", stats.transform),
            "hqDamageText", MakeText("HQDamage", stats.transform));

        Transform popUps = Ui("PopUpTexts", hud);
        // Both anchors are created at their default position; the end anchor is then moved to
        // anchored (0, 150), so the two anchors are 150 units apart vertically.
        Add<PopUpTextManager>(popUps.gameObject, "startRectTransform", Ui("PopUpStart", popUps),
            "endRectTransform", Ui("PopUpEnd", popUps));
        ((RectTransform)popUps.Find("PopUpEnd")).anchoredPosition = new Vector2(0, 150);

        Transform tutorials = Ui("Tutorials", hud);
        // Twelve slots: six tutorials, each as a field name followed by its object.
        object[] tutorialFields = new object[12];
        string[] tutorialNames = { "moveTutorial", "shootTutorial", "boostTutorial", "radarTutorial", "buildTutorial", "runTutorial" };
        for (int i = 0; i < tutorialNames.Length; i++)
        {
            // Upper-cases the first letter, so moveTutorial becomes MoveTutorial; the label ID
            // then drops "Tutorial" and becomes Tutorial_Move.
            string title = char.ToUpper(tutorialNames[i][0]) + tutorialNames[i].Substring(1);
            GameObject tutorial = Ui(title, tutorials).gameObject;
            Label(title + "Text", tutorial.transform, "Tutorial_" + title.Replace("Tutorial", ""));
            tutorial.SetActive(false);
            // Even slots hold the field name and odd slots hold the hidden tutorial object, which
            // is the pair order that Add expects.
            tutorialFields[2 * i] = tutorialNames[i];
            tutorialFields[2 * i + 1] = tutorial;
        }
        Add<TutorialMenuController>(tutorials.gameObject, tutorialFields);

        // ---- reward packs and cards ----
        GameObject rewardUI = Ui("RewardUI", canvas.transform).gameObject;
        // Added bare because each card needs this reference first; its own fields are set only
        // after all three cards exist.
        RewardSystemUIManager rewardUIManager = rewardUI.AddComponent<RewardSystemUIManager>();
        List<RewardUIPanelController> cards = new List<RewardUIPanelController>();
        // Three cards, each with its own button, three star images and a lock, and each hidden
        // once it has been built.
        for (int i = 1; i <= 3; i++)
        {
            GameObject card = Ui("RewardCard" + i, rewardUI.transform).gameObject;
            card.AddComponent<Image>();
            Button button = card.AddComponent<Button>();
            // The EventTrigger is added with no entries.
            card.AddComponent<EventTrigger>();
            List<GameObject> stars = new List<GameObject>();
            for (int s = 1; s <= 3; s++) stars.Add(MakeImage("Star" + s, card.transform).gameObject);
            // rewardButtonImage receives the card's GameObject, not its Image component.
            cards.Add(Add<RewardUIPanelController>(card, "rewardSystemUIManager", rewardUIManager, "rewardTitle", MakeText("RewardCard" + i + "Title", card.transform),
                "rewardButtonImage", card, "rewardSelectButton", button, "rewardLock", MakeImage("Lock", card.transform).gameObject, "starsList", stars));
            card.SetActive(false);
        }
        GameObject recycle = Ui("RecycleButton", rewardUI.transform).gameObject;
        recycle.AddComponent<Image>();
        Label("RecycleLabel", recycle.transform, "InGame_Recycle");
        Button recycleButton = recycle.AddComponent<Button>();
        // The recycle button calls the reward manager directly, not the UI manager.
        recycleButton.onClick.AddListener(rewardManager.RecyclePack);
        // The packs panel, the current-pack position and the two texts are created inline as
        // children of RewardUI.
        Set(rewardUIManager, "rewardPacksUIPanelParent", Ui("RewardPacksPanel", rewardUI.transform), "CurrentRewardLayoutPos", Ui("CurrentRewardPack", rewardUI.transform),
            "ProcessText", MakeText("OpenPackText", rewardUI.transform), "rewardsCount", MakeText("PacksCount", rewardUI.transform),
            "rewardUIPanelControllersList", cards, "recycleButton", recycleButton);

        // ---- pause menu ----
        GameObject pauseMenu = Ui("PauseMenu", canvas.transform).gameObject;
        GameObject pauseButton = Ui("PauseButton", pauseMenu.transform).gameObject;
        pauseButton.AddComponent<Image>();
        // The pause button stays visible outside PausePanel, so it can be clicked while the panel
        // is hidden.
        pauseButton.AddComponent<Button>().onClick.AddListener(gameManager.PauseGame);
        GameObject pausePanel = Ui("PausePanel", pauseMenu.transform).gameObject;
        Image pauseBlack = MakeImage("PauseBlackPanel", pausePanel.transform);
        Transform insidePause = Ui("InsidePausePanel", pausePanel.transform);
        Label("PauseTitle", insidePause, "InGame_Paused");
        MakeButton("ResumeButton", insidePause, "InGame_Resume", gameManager.unPauseGame);
        // Restart from pause passes true; the game over restart below passes false.
        MakeButton("RestartButton", insidePause, "InGame_Restart", () => gameManager.RestartGame(true));
        MakeButton("LabButton", insidePause, "InGame_Lab", gameManager.GoToLab);
        MakeButton("MainMenuButton", insidePause, "InGame_MainMenu", gameManager.GoToMainMenu);
        // Indices 0, 1 and 2 are Master, Music and SFX, in the same order as sliderNames.
        Slider[] sliders = new Slider[3];
        string[] sliderNames = { "Master", "Music", "SFX" };
        for (int i = 0; i < 3; i++)
        {
            GameObject slider = Ui(sliderNames[i] + "Slider", insidePause).gameObject;
            sliders[i] = slider.AddComponent<Slider>();
            // Label IDs follow the name, for example InGame_MasterVolume.
            Label(sliderNames[i] + "Label", slider.transform, "InGame_" + sliderNames[i] + "Volume");
            Add<AudioUISlider>(slider, "sliderPercent", MakeText(sliderNames[i] + "Percent", slider.transform), "slider", sliders[i]);
        }
        // Hidden before PauseMenuManager is added, so the menu starts closed.
        pausePanel.SetActive(false);
        PauseMenuManager pauseManager = Add<PauseMenuManager>(pauseMenu, "PauseButton", pauseButton, "PausePanel", pausePanel, "insidePausePanel", insidePause.gameObject,
            "PauseBlackPanel", pauseBlack, "MasterAudioSlider", sliders[0], "MusicAudioSlider", sliders[1], "SFXAudioSlider", sliders[2]);
        // The slider value is discarded; each handler is called with no argument, and the three
        // sliders were already passed to PauseMenuManager.
        sliders[0].onValueChanged.AddListener(_ => pauseManager.MasterAudioSliderChanged());
        sliders[1].onValueChanged.AddListener(_ => pauseManager.MusicAudioSliderChanged());
        sliders[2].onValueChanged.AddListener(_ => pauseManager.SFXAudioSliderChanged());

        // ---- game over ----
        GameObject gameOverMenu = Ui("GameOverMenu", canvas.transform).gameObject;
        GameObject gameOverPanel = Ui("GameOverPanel", gameOverMenu.transform).gameObject;
        Image gameOverBlack = MakeImage("GameOverBlackPanel", gameOverPanel.transform);
        Transform insideGameOver = Ui("InsideGameOverPanel", gameOverPanel.transform);
        TextMeshProUGUI gameOverText = MakeText("GameOverTitle", insideGameOver);
        List<SocrePanelController> scorePanels = new List<SocrePanelController>();
        // Seven line panels, Score1 to Score7, followed by the total and meta-point panels, all
        // built by ScorePanel.
        for (int i = 1; i <= 7; i++) scorePanels.Add(ScorePanel("Score" + i, insideGameOver));
        SocrePanelController totalPanel = ScorePanel("TotalScore", insideGameOver);
        SocrePanelController metaPanel = ScorePanel("MetaPoints", insideGameOver);
        Label("RatingLabel", insideGameOver, "GameOver_Rating");
        TextMeshProUGUI rating = MakeText("RatingLetter", insideGameOver);
        GameObject newRank = Ui("NewRank", insideGameOver).gameObject;
        Label("NewRankLabel", newRank.transform, "GameOver_NewRank");
        TextMeshProUGUI rankText = MakeText("RankText", newRank.transform);
        // The new-rank block starts hidden, with GameOverMenuManager holding both the block and
        // its text.
        newRank.SetActive(false);
        MakeButton("GameOverRestartButton", insideGameOver, "InGame_Restart", () => gameManager.RestartGame(false));
        MakeButton("GameOverLabButton", insideGameOver, "InGame_Lab", gameManager.GoToLab);
        MakeButton("GameOverMainMenuButton", insideGameOver, "InGame_MainMenu", gameManager.GoToMainMenu);
        // Closed before its manager is added, like the pause panel.
        gameOverPanel.SetActive(false);
        Add<GameOverMenuManager>(gameOverMenu, "GameOverPanel", gameOverPanel, "insideGameOverPanel", insideGameOver.gameObject,
            "GameOverBlackPanel", gameOverBlack, "socrePanelControllersList", scorePanels, "socreScorePanelController", totalPanel,
            "metaScorePanelController", metaPanel, "ratingText", rating, "GameOverText", gameOverText, "NewRankObject", newRank, "rankText", rankText);

        // ---- loading panel (last, over everything) ----
        GameObject loading = Ui("LoadingPanel", canvas.transform).gameObject;
        Image loadingImage = loading.AddComponent<Image>();
        Label("TipLabel", loading.transform, "InGame_Tip");
        GameObject video = Ui("TipVideo", loading.transform).gameObject;
        // The tips list comes from the game data; the video player is created inline and wrapped
        // in a PanelVideoPlayer on the TipVideo object.
        Add<LoadingPanelContorller>(loading, "canvasGroup", loading.AddComponent<CanvasGroup>(), "tipsList", data.Tips,
            "tipsPressKeyText", MakeText("NextTipText", loading.transform), "tipsText", MakeText("TipText", loading.transform),
            "panelVideoPlayer", Add<PanelVideoPlayer>(video, "videoPlayer", video.AddComponent<UnityEngine.Video.VideoPlayer>()),
            "loadingText", MakeText("LoadingText", loading.transform), "loadingPanel", loadingImage);

        // Unity UI needs an EventSystem in the scene for buttons and sliders to receive input.
        GameObject eventSystem = Obj("EventSystem");
        eventSystem.AddComponent<EventSystem>();

        // Runs after the ship grid exists, because the decoration manager is pointed at it.
        ShipDecorations(ship.transform);

        // Only these five roots are filled and activated; every object created under them goes
        // with them, in this order, managers first.
        foreach (GameObject root in new[] { managers, cameraObject, player, canvas, eventSystem })
        {
            Fill(root);
            root.SetActive(true);
        }
    });

    /// <summary>
    /// PlayerDecorationManager is a persistent singleton that draws on the ship: it is pointed at this scene's
    /// core grid (its pieces from an earlier GameScene went with that scene). Made here if IntroScene has none.
    /// </summary>
    private static void ShipDecorations(Transform grid)
    {
        // Looks up the persistent instance that IntroScene normally creates.
        PlayerDecorationManager decorations = Singleton<PlayerDecorationManager>.Instance;
        if (decorations == null)
        {
            // The fallback object is not among the five roots, so it is activated here on its own.
            decorations = Add<PlayerDecorationManager>(Obj("PlayerDecorationManager"));
            decorations.gameObject.SetActive(true);
        }
        // The decoration list is cleared after the new parent is set, so no entries from an
        // earlier grid remain.
        Set(decorations, "decorationParent", grid);
        ((IList)Get(decorations, "Decorations")).Clear();
    }

    private static GameObject ArrowPrefab(ref GameObject cached, string name)
    {
        // Returns the cached prefab, so each prefab is built only once.
        if (cached != null) return cached;
        cached = Host.CreatePrefab(name);
        GameObject arrow = Obj("ArrowSprite", cached.transform);
        // The sprite, icon and distance text sit in a line along local x at 3, 4 and 5.
        arrow.transform.localPosition = new Vector3(3, 0, 0);
        GameObject icon = Obj("Icon", cached.transform);
        icon.transform.localPosition = new Vector3(4, 0, 0);
        GameObject text = Obj("ArrowDistance", cached.transform);
        text.transform.localPosition = new Vector3(5, 0, 0);
        Add<PlayerArrowController>(cached, "arrowSpriteRenderer", arrow.AddComponent<SpriteRenderer>(),
            "IconSpriteRenderer", icon.AddComponent<SpriteRenderer>(), "distanceText", text.AddComponent<TextMeshPro>());
        // The prefab is filled once, when it is first built.
        Fill(cached);
        return cached;
    }

    private static SocrePanelController ScorePanel(string name, Transform parent)
    {
        GameObject panel = Ui(name, parent).gameObject;
        // Four TextMeshProUGUI children: Title, TitleMark, Value and ValueMark; the two background
        // fields get text objects as well.
        return Add<SocrePanelController>(panel, "scorePanelTitleText", MakeText(name + "Title", panel.transform),
            "scorePanelTitleBackground", MakeText(name + "TitleMark", panel.transform), "scorePanelValueText", MakeText(name + "Value", panel.transform),
            "scorePanelValueBackground", MakeText(name + "ValueMark", panel.transform));
    }

    /// <summary>
    /// Every UI object goes through this helper, so each one is on the UI layer and has a
    /// RectTransform.
    /// </summary>
    private static RectTransform Ui(string name, Transform parent)
    {
        GameObject gameObject = Obj(name, parent);
        gameObject.layer = UILayer;
        return gameObject.AddComponent<RectTransform>();
    }

    private static TextMeshProUGUI MakeText(string name, Transform parent) => Ui(name, parent).gameObject.AddComponent<TextMeshProUGUI>();

    private static Image MakeImage(string name, Transform parent) => Ui(name, parent).gameObject.AddComponent<Image>();

    /// <summary>A fixed text, localized by its ID.</summary>
    private static TextMeshProUGUI Label(string name, Transform parent, string id)
    {
        // The text starts empty; LocalizationTextActivator holds the ID it is localized by.
        TextMeshProUGUI text = MakeText(name, parent);
        Add<LocalizationTextActivator>(text.gameObject, "IDString", id);
        return text;
    }

    /// <summary>A button of the menu, its click wired to the method as the editor does.</summary>
    private static void MakeButton(string name, Transform parent, string labelId, UnityAction click)
    {
        GameObject button = Ui(name, parent).gameObject;
        button.AddComponent<Image>();
        // The label name is derived from the button name, so ResumeButton gets ResumeLabel and
        // GameOverRestartButton gets GameOverRestartLabel.
        Label(name.Replace("Button", "Label"), button.transform, labelId);
        button.AddComponent<Button>().onClick.AddListener(click);
    }
}
