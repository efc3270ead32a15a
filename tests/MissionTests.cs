using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A mission (GameScene) from the start: loading, flying, boosting, shooting, the radar, the AI, scraps and
/// packs, pause and the end of a run (build mode: BuildModeTests). The boost's fuel core comes from a pack had
/// through InGameEconomySystem.AddScraps.
/// </summary>
public class MissionTests : MissionTest
{
    [Fact]
    public void LoadingShowsTipsUntilAnyKeyOtherThanNextTipStartsClocksSpawnersAndTheMode()
    {
        Boot("wait 8", "button PlayMenuButton", "wait 2", "button PlayButton", "wait 1.5");
        string loading = ShowScreen();
        Assert.Contains("LoadingText: Press any key", loading);
        Assert.Contains("NextTipText: Press <b> D </b>for the next tip", loading);
        string tip = loading.Split('\n').First(l => l.StartsWith("TipText: "));
        Assert.Equal(0f, Time.timeScale);

        // D (MoveRight) shows the next tip and neither starts the mission nor moves the ship.
        Play("key D", "wait 3");
        string next = ShowScreen();
        Assert.Contains("LoadingText: Press any key", next);
        Assert.DoesNotContain(tip, next);
        Assert.Equal(Vector3.zero, Player);
        Assert.Empty(Object.FindObjectsOfType<AISwarmingUnit>());

        Play("key Space", "wait 1");
        string started = ShowScreen();
        Assert.DoesNotContain("LoadingText", started);
        Assert.Contains("Timer: 06:00", started);
        Assert.True(SceneSingleton<InputManager>.Instance.isEnabled);

        // The clock counts down; the spawners bring enemies; the mode sends its end boss after 15 s.
        Play("wait 9");
        Assert.Contains("Timer: 05:51", ShowScreen());
        Assert.NotEmpty(Object.FindObjectsOfType<AISwarmingUnit>());
        Assert.Empty(Object.FindObjectsOfType<AIBossUnit>());
        Play("wait 6");
        Assert.NotEmpty(Object.FindObjectsOfType<AIBossUnit>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheBoundKeysMoveTheShip()
    {
        Boot(Start);
        Play("hold D 1");
        Vector3 right = Player;
        Play("hold W 1");
        Vector3 up = Player;
        Play("hold A 2", "hold S 2", "wait 1");
        Vector3 back = Player;
        Assert.True(right.x > 0.5f && Mathf.Abs(right.y) < 0.01f);
        Assert.True(up.y > 0.5f && up.x > right.x);
        Assert.True(back.x < up.x - 1 && back.y < up.y - 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BoostNeedsAFuelCoreAndStopsWhenTheFuelRunsOut()
    {
        // (All before the end boss's camera pan at 15 s.)
        Boot(Start);
        PlayerEngineBoostController boost = SceneSingleton<PlayerEngineBoostController>.Instance;
        float Speed() { float x = Player.x; Play("wait 0.5"); return (Player.x - x) / 0.5f; }
        Play("down D", "wait 1.5");
        float cruise = Speed();
        Play("down LeftShift", "wait 0.5");
        float noFuel = Speed();
        Play("up LeftShift", "up D");
        Assert.InRange(cruise, 2.8f, 3.1f);
        Assert.InRange(noFuel, cruise - 0.1f, cruise + 0.1f);

        // A fuel core: its tank fills (25/s), boosting empties it (50/s) and the boost stops.
        OpenPack();
        Take("Reward_Block_Fuel");
        Play(Cell(2, 0), "click 0", "wait 4.5");
        Assert.Equal(1, Cores.GetCoresCount());
        Play("down D", "wait 1", "down LeftShift", "wait 0.5");
        float boosted = Speed();
        Assert.True(Field<bool>(boost, "CanConsume"));
        Play("wait 1.5");
        Assert.False(Field<bool>(boost, "CanConsume"));
        Assert.Equal(0f, Field<float>(boost, "currentFuelCapacity"));
        Play("wait 1");
        float empty = Speed();
        Play("up LeftShift", "up D");
        Assert.True(boosted > cruise + 1);
        Assert.InRange(empty, cruise - 0.1f, cruise + 0.3f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheHQGunAimsAtThePointerAndFiresWhileTheShootKeyIsHeld()
    {
        Boot(Start);
        Transform gun = Cores.GetMainCoreController().GetComponentInChildren<ProjectileTurretController>().transform;
        ProjectileController[] Shots() => Object.FindObjectsOfType<ProjectileController>();
        // No enemy is near yet: the gun fires only while the key is held, towards the pointer.
        Play("mouse 960 1000", "down Mouse0", "wait 1");
        Assert.InRange(Mathf.DeltaAngle(gun.eulerAngles.z, 0), -2f, 2f);
        Assert.NotEmpty(Shots());
        Assert.All(Shots(), shot => Assert.True(shot.transform.position.y > 0.5f && Mathf.Abs(shot.transform.position.x) < 0.5f));
        Play("mouse 1800 540", "wait 1");
        Assert.InRange(Mathf.DeltaAngle(gun.eulerAngles.z, -90), -2f, 2f);
        Assert.Contains(Shots(), shot => shot.transform.position.x > 2f);
        Play("up Mouse0", "wait 2");
        Assert.Empty(Shots());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheRadarKeyZoomsOutWhileHeld()
    {
        Boot(Start);
        Camera camera = Camera.main;
        Assert.Equal(10f, camera.orthographicSize);
        Play("down Q", "wait 1");
        Assert.Equal(40f, camera.orthographicSize);
        Play("up Q", "wait 1");
        Assert.Equal(10f, camera.orthographicSize);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SpawnersBringEnemiesThatFlyAtTheShipAndHitItWhileItsProjectilesDestroyThem()
    {
        // The gun held on the pointer, aimed away: the swarm and the patrols come and hit the HQ.
        Boot(Start);
        Play("mouse 960 1000", "down Mouse0", "wait 8");
        Assert.NotEmpty(Object.FindObjectsOfType<AIPatrolUnit>());
        AISwarmingUnit swarmer = Object.FindObjectsOfType<AISwarmingUnit>().First();
        float far = swarmer.transform.position.magnitude;
        Play("wait 2");
        Assert.True(swarmer.transform.position.magnitude < far - 5);
        DestructibleObject hq = Cores.GetMainCoreController().GetComponent<DestructibleObject>();
        for (int i = 0; i < 40 && hq.GetDamagePercent() == 1; i++) Play("wait 0.5");
        Assert.True(hq.GetDamagePercent() < 1);

        // Let go: the gun picks its own targets. A gun ship cannot blow itself up: it goes only when
        // the gun's shots take its health. The wave spawner's first fleet comes too.
        Play("up Mouse0");
        bool gunShipShotDown = false;
        for (int i = 0; i < 40 && !(gunShipShotDown && Object.FindObjectsOfType<AIFleetManager>().Length > 0); i++)
        {
            AISwarmingUnit[] gunShips = Object.FindObjectsOfType<AISwarmingUnit>().Where(u => u.GetComponent<KamikazeTrigger>() == null).ToArray();
            Play("wait 0.5");
            gunShipShotDown |= gunShips.Any(u => !u.gameObject.activeSelf && u.transform.position.magnitude < 15);
        }
        Assert.True(gunShipShotDown);
        Assert.True(SceneSingleton<RatingSystemManager>.Instance.GetRating(RatingTypes.Destruction) > 0);
        Assert.NotEmpty(Object.FindObjectsOfType<AIFleetManager>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DestroyedEnemiesDropScrapsThatTheScraperDronesBringInToFillTheXPBarAndQueueAPack()
    {
        Boot(Start);
        Slider xp = Object.FindObjectOfType<InGameEconomyUISystem>().GetComponentInChildren<Slider>();
        Assert.Equal(1f, xp.maxValue); // no cores, no packs: one scrap levels up
        bool scraps = false;
        for (int i = 0; i < 60 && SceneSingleton<InGameEconomySystem>.Instance.GetCurretLevel() == 0; i++)
        {
            Play("wait 0.5");
            scraps |= Object.FindObjectsOfType<Transform>().Any(t => t.name.StartsWith("Object_Scrap("));
        }
        Assert.True(scraps);
        int level = SceneSingleton<InGameEconomySystem>.Instance.GetCurretLevel();
        Assert.True(level > 0);
        Assert.Equal(level, SceneSingleton<RewardSystemManager>.Instance.GetAvilableRewardsCount());
        Assert.Contains("PacksCount: " + level, ShowScreen());
        Assert.Equal(Mathf.Round(1.25f * level), xp.maxValue); // 1.25 x (0 cores + queued packs)
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EscAndThePauseButtonPauseTheRunAndItsClockUntilResumedAndItsPanelSetsTheVolume()
    {
        Boot(Start);
        string Clock() => ShowScreen().Split('\n').First(line => line.StartsWith("Timer: "));
        Play("wait 2", "key Escape", "wait 0.5");
        string paused = Clock();
        Assert.Contains("PauseTitle: Paused", ShowScreen());
        Assert.Equal(0f, Time.timeScale);
        // The clock shown stops while paused (check 17), and the keys do nothing.
        Play("wait 3", "hold D 1");
        Assert.Equal(paused, Clock());
        Assert.Equal(Vector3.zero, Player);
        // The panel's volume sliders set the volume and show their percent.
        Play("slider MusicSlider 0.4");
        Assert.Contains("MusicPercent: 40%", ShowScreen());
        Assert.Equal(0.4f, AudioSlidersController.GetMusicSlider());

        Play("key Escape", "wait 1");
        Assert.DoesNotContain("PauseTitle", ShowScreen());
        Play("wait 2", "hold D 1");
        Assert.NotEqual(paused, Clock());
        Assert.True(Player.x > 0.5f);

        // The pause button and the panel's resume button.
        Play("button PauseButton", "wait 0.5");
        Assert.Contains("PauseTitle: Paused", ShowScreen());
        Assert.Equal(0f, Time.timeScale);
        Play("button ResumeButton", "wait 1");
        Assert.DoesNotContain("PauseTitle", ShowScreen());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ThePauseMenuRestartsTheRunOrLeavesForTheLabOrTheMainMenu()
    {
        Boot(Start);
        Play("key Escape", "button RestartButton", "wait 2.5");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Contains("LoadingText: Press any key", ShowScreen());
        Assert.Contains(UnityEngine.Analytics.AnalyticsEvent.Sent, sent => sent.Item1 == "Run Restarted");

        Play("key Space", "wait 2.5", "key Escape", "button LabButton", "wait 4");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.True(Camera.main.transform.position.y < -39); // the lab's upgrade tree

        Play("button PlayMenuButton", "wait 2", "button PlayButton", "wait 1.5", "key Space", "wait 2.5",
            "key Escape", "button MainMenuButton", "wait 4");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.True(Camera.main.transform.position.magnitude < 11); // the main screen
        Assert.Contains("PlayButtonText: Play", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LosingTheHQEndsTheRunWithItsRatingsLetterAndMetaPointsSaved()
    {
        // One ship shot down, so the run has a rating to show, then the gun held on the pointer away from the
        // enemies: fewer kills, so no sixth pack forces build mode.
        Boot(Start);
        for (int i = 0; i < 20 && Object.FindObjectOfType<AISwarmingUnit>() == null; i++) Play("wait 0.5");
        Object.FindObjectOfType<AISwarmingUnit>().DestroyUnit();
        Play("mouse 960 1000", "down Mouse0");
        for (int i = 0; i < 60 && GameObject.Find("GameOverPanel") == null; i++) Play("wait 1");
        Play("wait 4");
        string over = ShowScreen();
        Assert.Contains("GameOverTitle: Thanks for playing the demo!", over); // the demo's text for a lost run too
        Assert.Contains("Score1Title: Destruction", over);
        Assert.Contains("RatingLetter: F", over);
        Assert.Contains("MetaPointsValue: 7", over); // F gives 5 x 1.5
        Assert.Contains(UnityEngine.Analytics.AnalyticsEvent.Sent, sent => sent.Item1 == "Run Completed");
        Assert.Equal(62, SaveSystem.GetMetaPoints());
        Assert.Empty(Host.Exceptions);

        Boot("wait 8");
        Assert.Contains("MetaPointsText: 62", ShowScreen());
    }

    [Fact]
    public void TheModeEndingTheRunAsAWinAddsTheMissionRatingsToTheScore()
    {
        BootFullGame(Start);
        Play("wait 3");
        Object.FindObjectOfType<SurvivalModeManager>().EndBossDestroyed();
        Play("wait 4");
        string over = ShowScreen();
        Assert.Contains("GameOverTitle: Mission complete", over);
        Assert.Contains("Score1Title: Mission completed", over);
        Assert.Contains("Score2Title: Mode bonus", over);
        Assert.Contains("RatingLetter: B", over);
        Assert.Contains("MetaPointsValue: 52", over); // B gives 35 x 1.5
        Assert.Equal(107, SaveSystem.GetMetaPoints());
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ABoostStartedAgainWhileOnAddsItsPowerOnce()
    {
        Boot(Start);
        OpenPack();
        Take("Reward_Block_Fuel");
        Play(Cell(2, 0), "click 0", "wait 4.5");
        PlayerMovement movement = SceneSingleton<PlayerMovement>.Instance;
        float cruise = Field<float>(movement, "targetEnginePower");
        Play("down LeftShift", "wait 0.1");
        float boosted = Field<float>(movement, "targetEnginePower");
        // A second start while boosting, as the boost's reuse of its looping sound allows.
        SceneSingleton<PlayerEngineBoostController>.Instance.StartUsingEngine();
        Assert.True(boosted > cruise);
        Assert.Equal(boosted, Field<float>(movement, "targetEnginePower"));
        Play("up LeftShift", "wait 0.1");
        Assert.Equal(cruise, Field<float>(movement, "targetEnginePower"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AShotDownGuardsTurretsLeaveTheRadarItSharedWithTheOtherGuards()
    {
        Boot(Start);
        Play("wait 0.2");
        AIGuardUnitController guard = Object.FindObjectsOfType<AIGuardUnitController>().First();
        RadarSystem radar = guard.GetUnitRadarSystem();
        ProjectileTurretController[] turrets = guard.GetComponentsInChildren<ProjectileTurretController>();
        object[] Listeners() => (Field<System.Action<Transform>>(radar, "SetTargetAction")?.GetInvocationList() ?? new System.Delegate[0]).Select(d => d.Target).ToArray();
        Assert.NotEmpty(turrets);
        Assert.All(turrets, turret => Assert.Contains(turret, Listeners()));

        guard.GetComponent<DestructibleObject>().TakeFullDamage();
        Play("wait 0.2");
        Assert.False(guard.gameObject.activeSelf);
        Assert.All(turrets, turret => Assert.DoesNotContain(turret, Listeners()));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AKamikazeShipThatReachesTheHQHitsItAndExplodesOnce()
    {
        // Its Damage(15, 15): the hit, then one explosion around it (not a second one from its own destroy).
        Boot(Start);
        DestructibleObjectHealth hq = Cores.GetMainCoreController().GetComponent<DestructibleObjectHealth>();
        AISwarmingUnit kamikaze = null;
        for (int i = 0; i < 40 && kamikaze == null; i++)
        {
            Play("wait 0.5");
            AISwarmingUnit[] swarm = Object.FindObjectsOfType<AISwarmingUnit>();
            kamikaze = swarm.FirstOrDefault(u => u.GetComponent<KamikazeTrigger>() != null);
            // The swarm's ships are drawn at random: a swarm with no kamikaze is shot down, so the spawner sends another.
            if (kamikaze == null) foreach (AISwarmingUnit unit in swarm) unit.DestroyUnit();
        }
        float health = hq.GetCurrnetHealth();
        kamikaze.transform.position = Player + new Vector3(1.2f, 0, 0);
        Play("wait 0.1");
        Assert.False(kamikaze.gameObject.activeSelf);
        Assert.Equal(health - 30, hq.GetCurrnetHealth());
        Assert.Empty(Host.Exceptions);
    }
}
