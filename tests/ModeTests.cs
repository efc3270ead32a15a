using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The mission modes (JOBS §1 D: M1-M6), the boss fleet encounter (J36) and the map events around the player (J37).
/// Shortened copies of a mission (objectiveTime in minutes) reach the heat thresholds and the countdown in seconds.
/// </summary>
public class ModeTests : GameTest
{
    private static readonly string[] FromMenu = { "wait 8", "button PlayMenuButton", "wait 2", "button PlayButton", "wait 1.5", "key Space", "wait 0.5" };
    private readonly List<Action> restore = new List<Action>();

    public override void Dispose()
    {
        restore.ForEach(x => x());
        base.Dispose();
    }

    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    private static Transform Player => SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
    private static int Rating(RatingTypes type) => SceneSingleton<RatingSystemManager>.Instance.GetRating(type);
    private static AudioClip Music => Singleton<BackgroundAudioManager>.Instance.GetComponent<AudioSource>().clip;

    /// <summary>isWon of the last "Run Completed" analytics event sent after the mark, or null if the run has not ended.</summary>
    private static bool? RunWon(int mark) =>
        AnalyticsEvent.Sent.Skip(mark).Where(e => e.Name == "Run Completed").Select(e => (bool?)(bool)e.Data["isWon"]).LastOrDefault();

    /// <summary>
    /// Plays frames until done; a pack shown in build mode (six queued packs force it open, with time standing still)
    /// is recycled as a player would, so that the run goes on.
    /// </summary>
    private void Until(Func<bool> done, float seconds, Action eachFrame = null)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            eachFrame?.Invoke();
            if (SceneSingleton<GameManager>.Instance?.IsBuildingMode() == true && SceneSingleton<RewardSystemManager>.Instance.IsRewardShown())
            {
                Play("button RecycleButton");
            }
            else
            {
                Host.Step();
            }
        }
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    private static Mission Mission(string name) => GameScenes.Data.Missions.Single(x => x.name == "Mission_" + name);

    /// <summary>
    /// The game's mission, for this test only, with objectives of the given minutes and its AI configuration
    /// (changed) on a copy.
    /// </summary>
    private Mission Short(string name, float minutes, Action<MissionAIConfiguration> change = null)
    {
        Mission mission = Mission(name);
        List<MissionObjective> objectives = mission.MissionsObjectiveList;
        restore.Insert(0, () => mission.MissionsObjectiveList = objectives);
        mission.MissionsObjectiveList = UnityEngine.Object.Instantiate(mission).MissionsObjectiveList;
        MissionAIConfiguration config = UnityEngine.Object.Instantiate(objectives[0].objectiveAIConfiguration);
        change?.Invoke(config);
        foreach (MissionObjective objective in mission.MissionsObjectiveList)
        {
            objective.objectiveTime = minutes;
            objective.objectiveAIConfiguration = config;
        }
        return mission;
    }

    /// <summary>
    /// Boots to the main menu and plays the mission on Easy as a player does: the picker browsed to it and the mission
    /// researched with the meta points it costs (given as a run's end gives them); seeded before Play when asked.
    /// </summary>
    private void Start(Mission mission, bool fullGame, string[] menuLines = null, int seed = 0)
    {
        if (fullGame) BootFullGame("wait 8"); else Boot("wait 8");
        Play(menuLines ?? new string[0]);
        MetaPoints(mission.MissionCost);
        Play("button PlayMenuButton", "wait 2", "slider DifficultySlider 0");
        while (Singleton<MissionDataStore>.Instance.GetCurrentMission() != mission) Play("button NextMissionButton");
        Play("button ResearchButton");
        if (seed != 0) Host.Seed(seed);
        Play("button PlayButton", "wait 1.5", "key Space", "wait 0.5");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>Full damage to every damageable piece of the unit (a boss's parts, a station's parts, a trader, the HQ core).</summary>
    private static void Kill(Component unit)
    {
        foreach (DestructibleObject part in unit.GetComponentsInChildren<DestructibleObject>()) part.TakeFullDamage();
    }

    /// <summary>Past the camera pan that a mode starts 2 s in (time stands still while the camera is away).</summary>
    private void AfterPan()
    {
        Host.RunFor(2.5f);
        Until(() => Time.timeScale == 1, 10);
    }

    /// <summary>Shoots down the ships that come near the player, for runs that must last.</summary>
    private static void Defend()
    {
        foreach (AISwarmingUnit ship in All<AISwarmingUnit>().Where(x => Vector3.Distance(x.transform.position, Player.position) < 12)) Kill(ship);
    }

    private static AIBossUnit Boss(AIThreatLevel threat) => All<AIBossUnit>().FirstOrDefault(b => b.GetAIThreatLevel() == threat && b.enabled);

    [Fact]
    public void SurvivalFromTheDemoMenuIsWonByKillingTheEndBossThatComesAfter15Seconds()
    {
        int mark = AnalyticsEvent.Sent.Count;
        Boot(FromMenu);
        Assert.NotNull(All<SurvivalModeManager>().SingleOrDefault());

        Until(() => Boss(AIThreatLevel.Boss) != null, 16);
        AIBossUnit boss = Boss(AIThreatLevel.Boss);
        // J36: the boss is built of parts drawn by its threat level; the camera pans to it with time paused.
        foreach (AIBossPartController part in boss.GetComponentsInChildren<AIBossPartController>())
        {
            Assert.Equal(AIThreatLevel.Boss, Field<AIBossPart>(part, "aIBossPart").bossThreatLevel);
        }
        Assert.Equal(2, boss.GetComponentsInChildren<AIBossPartController>().Length);
        Assert.Equal(0, Time.timeScale);
        Until(() => Time.timeScale == 1, 8);
        Assert.True(SceneSingleton<InputManager>.Instance.isEnabled);

        // Far away it stays inactive; near the player it activates: boss music and the spawners throttled.
        Assert.False(boss.isBossActivated);
        Assert.DoesNotContain(Music, Singleton<AudioDataStore>.Instance.InGameBossAudioClipsList);
        Player.position = boss.transform.position + new Vector3(6, 0, 0);
        Play("wait 0.5");
        Assert.True(boss.isBossActivated);
        Assert.Contains(Music, Singleton<AudioDataStore>.Instance.InGameBossAudioClipsList);
        Assert.True(Field<bool>(SceneSingleton<AISwarmingSpawner>.Instance, "isBossActive"));

        int packs = All<RewardPackObjectController>().Length;
        Kill(boss);
        Play("wait 1.5");
        Assert.Equal(packs + 2, All<RewardPackObjectController>().Length); // its two legendary packs
        Assert.True(RunWon(mark));
        Assert.Equal(1000, Rating(RatingTypes.Boss));
        Assert.Equal(25000, Rating(RatingTypes.MissionCompleted));
        Assert.Contains(Music, Singleton<AudioDataStore>.Instance.InGameAudioClipsList);
        Assert.Contains("GameOverTitle: " + Singleton<LocalizationSystem>.Instance.GetIDString("Demo_Thanks"), ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SurvivalSpawnsTheMiniAndMidFleetsAtTheirHeatAndTheMidBossWinsOnlyInTheDemo()
    {
        int mark = AnalyticsEvent.Sent.Count;
        // 30 s: the mini fleet past 0.3 (9 s), the end boss at 15 s, the mid fleet past 0.6 (18 s).
        Start(Short("Survival", 0.5f), false, new[] { "button OptionsButton", "wait 2", "button SkipBossOffButton", "key Escape", "wait 2" });
        Assert.True(SaveSystem.GetSkipBossSetting());
        Until(() => Boss(AIThreatLevel.MiniBoss) != null, 11);
        Assert.Null(Boss(AIThreatLevel.MidBoss));
        Assert.Equal(1, Time.timeScale); // skip-boss: no camera pan
        Until(() => Boss(AIThreatLevel.MidBoss) != null, 11);
        Kill(Boss(AIThreatLevel.MidBoss));
        Play("wait 0.5");
        Assert.True(RunWon(mark));

        // The full game goes on after the mid boss; the countdown then ends the run as a loss.
        mark = AnalyticsEvent.Sent.Count;
        Start(Short("Survival", 0.5f), true);
        Until(() => Boss(AIThreatLevel.MidBoss) != null, 40);
        Kill(Boss(AIThreatLevel.MidBoss));
        Play("wait 0.5");
        Assert.Null(RunWon(mark));
        Until(() => RunWon(mark) != null, 20);
        Assert.False(RunWon(mark));
        Assert.Equal(0, Rating(RatingTypes.MissionCompleted));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BountyTradersFleeDropPacksCallBossFleetsAndTheRunIsWonWhenAllAreDestroyed()
    {
        int mark = AnalyticsEvent.Sent.Count;
        Start(Mission("Bounty"), true);
        TraderFleetManager fleet = All<TraderFleetManager>().Single();
        TraderUnit[] traders = fleet.GetComponentsInChildren<TraderUnit>();
        Assert.Equal(3, traders.Length);
        Transform holder = Field<Transform>(fleet, "fleetMovementHolder");
        float distance = Vector3.Distance(holder.position, Player.position);
        Play("wait 1");
        Assert.True(Vector3.Distance(holder.position, Player.position) > distance + 1); // it flees
        AfterPan();

        int packs = All<RewardPackObjectController>().Length;
        Kill(traders[0]);
        Play("wait 0.5");
        Assert.Equal(packs + 1, All<RewardPackObjectController>().Length);
        Assert.Null(RunWon(mark));
        Until(() => Boss(AIThreatLevel.MiniBoss) != null, 5); // a third destroyed: the mini boss fleet, 4 s later
        Assert.Null(Boss(AIThreatLevel.MidBoss));
        Until(() => Time.timeScale == 1 && !Field<bool>(fleet, "isWarping"), 10);
        Assert.True(Vector3.Distance(holder.position, Player.position) > 45); // warped away (50 from the player)
        Kill(traders[1]);
        Until(() => Boss(AIThreatLevel.MidBoss) != null, 5);
        Assert.Null(RunWon(mark));
        Until(() => Time.timeScale == 1 && !Field<bool>(fleet, "isWarping"), 10);
        Kill(traders[2]);
        Play("wait 0.5");
        Assert.True(RunWon(mark));
        Assert.Equal(25000, Rating(RatingTypes.MissionCompleted));
        Assert.Empty(Host.Exceptions);

        // Losing the HQ loses the run, and the convoy warps away.
        mark = AnalyticsEvent.Sent.Count;
        Start(Mission("Bounty"), true);
        AfterPan();
        fleet = All<TraderFleetManager>().Single();
        Kill(All<CoreController>().Single(c => c.GetCurrentCore() is MainCore));
        Play("wait 0.5");
        Assert.False(RunWon(mark));
        Assert.True(Field<bool>(fleet, "isWarping"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GuardianConvoyAdvancesOnlyNearThePlayerAndReachesItsGoalOrIsLost()
    {
        int mark = AnalyticsEvent.Sent.Count;
        Start(Mission("Guardian"), true);
        TraderFleetManager fleet = All<TraderFleetManager>().Single();
        Transform holder = Field<Transform>(fleet, "fleetMovementHolder");
        AfterPan();
        Vector3 start = holder.position;
        Player.position = holder.position + new Vector3(0, -25, 0);
        Play("wait 1");
        Assert.Equal(start, holder.position); // too far from the player: the convoy waits
        TMPro.TMP_Text distance = All<DistancePanelController>().Single().GetComponentInChildren<TMPro.TMP_Text>();
        int shown = int.Parse(distance.text);
        // The player escorts it (shooting down what comes near): it advances at 2 per second, the distance panel
        // counting down, to the goal 150 away.
        Action escort = () => { Player.position = holder.position + new Vector3(-5, 0, 0); Defend(); };
        float time = Time.time;
        Until(() => Time.time > time + 5, 30, escort);
        Assert.InRange(int.Parse(distance.text), shown - 11, shown - 9);
        Until(() => RunWon(mark) != null, 120, escort);
        Assert.True(RunWon(mark));
        Assert.Equal(20 * fleet.GetTraderSurvivedCount(), Rating(RatingTypes.BonusRating));
        Assert.Empty(Host.Exceptions);

        mark = AnalyticsEvent.Sent.Count;
        Start(Mission("Guardian"), true);
        TraderUnit[] traders = All<TraderFleetManager>().Single().GetComponentsInChildren<TraderUnit>();
        Kill(traders[0]);
        Kill(traders[1]);
        Play("wait 0.5");
        Assert.Null(RunWon(mark));
        Kill(traders[2]);
        Play("wait 0.5");
        Assert.False(RunWon(mark));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StationDestroyFromTheDemoMenuIsWonWhenEveryStationIsDestroyed()
    {
        int mark = AnalyticsEvent.Sent.Count;
        Boot("wait 8", "button PlayMenuButton", "wait 2", "button NextMissionButton", "button ResearchButton",
            "button PlayButton", "wait 1.5", "key Space", "wait 0.5");
        Assert.NotNull(All<SDestroyModeManager>().SingleOrDefault());
        StationMissionManager manager = All<StationMissionManager>().Single();
        AIMissionStation[] stations = manager.GetComponentsInChildren<AIMissionStation>();
        Assert.Equal(2, stations.Length);
        foreach (AIMissionStation station in stations)
        {
            AIStationPartController[] parts = station.GetComponentsInChildren<AIStationPartController>();
            Assert.Equal(4, parts.Length);
            foreach (AIStationPartController part in parts)
            {
                Assert.Equal(3.25f, Vector3.Distance(part.transform.position, station.transform.position), 2); // its stationRange
            }
        }
        // SLIPS 12/13: the spawners sit evenly spaced on their rim, also on the rim of the station away from the origin.
        List<Transform> points = Field<List<Transform>>(SceneSingleton<AISwarmingSpawner>.Instance, "spawningPointsList");
        foreach (SpawnerRims rim in Field<List<SpawnerRims>>(manager, "SpawnerRimsList"))
        {
            Vector3 centre = rim.rimObject.transform.position;
            float[] angles = rim.rimObject.GetComponentsInChildren<AIUnitController>()
                .Select(x => Mathf.Atan2(x.transform.position.y - centre.y, x.transform.position.x - centre.x) * Mathf.Rad2Deg)
                .Select(a => (a + 360) % 360).OrderBy(a => a).ToArray();
            Assert.Equal(rim.spawnerCount, angles.Length);
            foreach (AIUnitController spawner in rim.rimObject.GetComponentsInChildren<AIUnitController>())
            {
                Assert.Equal(rim.spawnersYPos, Vector3.Distance(spawner.transform.position, centre), 2);
                Assert.Contains(spawner.transform, points);
            }
            for (int i = 0; i < angles.Length; i++)
            {
                float gap = (i + 1 < angles.Length ? angles[i + 1] : angles[0] + 360) - angles[i];
                Assert.Equal(360f / rim.spawnerCount, gap, 2);
            }
        }

        AfterPan();
        Kill(stations[0]);
        Play("wait 0.5");
        Assert.Null(RunWon(mark));
        Kill(stations[1]);
        Play("wait 0.5");
        Assert.True(RunWon(mark));
        Assert.Equal(25000, Rating(RatingTypes.MissionCompleted));
        Assert.Empty(Host.Exceptions);

        // The countdown ends a run with the stations standing as a loss; boss fleets come on the heat before it.
        mark = AnalyticsEvent.Sent.Count;
        Start(Short("StationDestroy", 0.25f), false);
        Until(() => Boss(AIThreatLevel.MiniBoss) != null, 15);
        Until(() => Boss(AIThreatLevel.MidBoss) != null, 15);
        Until(() => RunWon(mark) != null, 15);
        Assert.False(RunWon(mark));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StationProtectIsLostWithItsFriendlyStationsAndWonByTheMissionTimer()
    {
        int mark = AnalyticsEvent.Sent.Count;
        Start(Mission("StationProtect"), true);
        StationMissionManager manager = All<StationMissionManager>().Single();
        AIMissionStation[] stations = manager.GetComponentsInChildren<AIMissionStation>();
        foreach (AIStationPartController part in manager.GetComponentsInChildren<AIStationPartController>())
        {
            Assert.Equal(AIFaction.None, Field<AIFaction>(part, "aIFaction"));
            Assert.Equal(GameData.PlayerLayer, part.gameObject.layer);
        }
        Assert.Empty(Field<List<SpawnerRims>>(manager, "SpawnerRimsList").SelectMany(r => r.rimObject.GetComponentsInChildren<AIUnitController>()));
        Kill(stations[0]);
        Play("wait 0.5");
        Assert.Null(RunWon(mark));
        Kill(stations[1]);
        Play("wait 0.5");
        Assert.False(RunWon(mark));
        Assert.Empty(Host.Exceptions);

        mark = AnalyticsEvent.Sent.Count;
        Start(Short("StationProtect", 0.25f), true);
        manager = All<StationMissionManager>().Single();
        Until(() => RunWon(mark) != null, 40);
        Assert.True(RunWon(mark));
        Assert.Equal(20 * manager.GetSurvivedPartsCount(), Rating(RatingTypes.BonusRating));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EndlessRoundsRaiseTheBossThresholdsAndSpawnCountsAndOnlyALossEndsTheRun()
    {
        int mark = AnalyticsEvent.Sent.Count;
        // Rounds of one minute (the heat passes 1 after 60 s) on Easy; bosses and ships that come near are shot down.
        Start(Short("Endless", 1f), true, new[] { "button OptionsButton", "wait 2", "button SkipBossOffButton", "key Escape", "wait 2" });
        EndlessModeManager mode = All<EndlessModeManager>().Single();
        AIDataStore ai = Singleton<AIDataStore>.Instance;
        List<AIThreatLevel> bosses = new List<AIThreatLevel>();
        Until(() => SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived() >= 61, 90, () =>
        {
            foreach (AIBossUnit boss in All<AIBossUnit>().Where(b => b.enabled))
            {
                bosses.Add(boss.GetAIThreatLevel());
                Kill(boss);
            }
            Defend();
        });
        Assert.Null(RunWon(mark)); // the mission time has passed: no end
        Assert.Equal(new[] { 1.3f, 1.6f, 1.9f }, Field<List<float>>(mode, "bossesSpawnPercent").ToArray());
        // Fleets at 0.3, 0.6 and 0.9: the last wave is reused and grows by a mini boss each time.
        Assert.Equal(new[] { AIThreatLevel.MiniBoss, AIThreatLevel.MidBoss, AIThreatLevel.MidBoss, AIThreatLevel.MiniBoss }, bosses);
        Assert.Equal(new[] { PrefabTypes.AI_MidBoss, PrefabTypes.AI_MiniBoss, PrefabTypes.AI_MiniBoss },
            Field<EndlessBossesFleet>(mode, "endlessBossFleet").BossFleetWaves[1].BossFleetWaves);
        Assert.Equal(1, ai.AddedSwarmUnitNumber); // one more swarm and wave unit a minute, a patrol every three
        Assert.Equal(1, ai.AddedWaveUnitNumber);
        Assert.Equal(0, ai.AddedPatrolNumber);

        Kill(All<CoreController>().Single(c => c.GetCurrentCore() is MainCore));
        Play("wait 0.5");
        Assert.False(RunWon(mark));
        Assert.Equal(0, Rating(RatingTypes.MissionCompleted));
        Assert.True(Rating(RatingTypes.TimeSurvived) >= 20 * 61); // 20 a second survived, though the run is lost
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BossWavesTakeTheBossFactionAndANeverActivatedBossLeavesTheBossCountAlone()
    {
        // SLIPS 1: the boss spawner's units take AIBossWaveFaction (Blue here), not the swarm faction (Red).
        Start(Short("Bounty", 5, c => c.AIBossWaveFaction = AIFaction.Blue), true);
        AfterPan();
        AIBossSpawner spawner = SceneSingleton<AIBossSpawner>.Instance;
        AISwarmingSpawner swarm = SceneSingleton<AISwarmingSpawner>.Instance;
        GameManager game = SceneSingleton<GameManager>.Instance;
        spawner.SpawnBossWave(new List<PrefabTypes> { PrefabTypes.AI_MiniBoss, PrefabTypes.AI_ProjectileShip_1 }, 50);
        Until(() => Time.timeScale == 1, 10);
        List<AISwarmingUnit> units = Field<List<AISwarmingUnit>>(All<AIFleetManager>().Single(), "units");
        AISwarmingUnit escort = units.Single(x => !(x is AIBossUnit));
        AIBossUnit boss = units.OfType<AIBossUnit>().Single();
        Assert.Equal(AIFaction.Blue, Field<AIFaction>(escort, "aIFaction"));
        Assert.Equal(AIFaction.Red, Field<AIFaction>(swarm, "swarmAIFaction"));

        // SLIPS 11: a boss destroyed before it ever came near does not count down the active bosses.
        Assert.False(boss.isBossActivated);
        Kill(boss);
        Play("wait 0.2");
        Assert.Equal(0, Field<int>(game, "bossesActivated"));
        // The wave wiped: the spawners pause for AIDataStore's spawningPauseAfterBoss (10 s), then resume.
        Kill(escort);
        Play("wait 0.2");
        Assert.False(Field<bool>(swarm, "isSpawning"));
        Play("wait 10");
        Assert.True(Field<bool>(swarm, "isSpawning"));

        // The next boss is active near the player (boss music, spawners throttled) and its end brings both back.
        spawner.SpawnBossWave(new List<PrefabTypes> { PrefabTypes.AI_MidBoss }, 50);
        Until(() => Time.timeScale == 1, 10);
        boss = Boss(AIThreatLevel.MidBoss);
        Player.position = boss.transform.position + new Vector3(6, 0, 0);
        Play("wait 0.5");
        Assert.Equal(1, Field<int>(game, "bossesActivated"));
        Assert.Contains(Music, Singleton<AudioDataStore>.Instance.InGameBossAudioClipsList);
        Assert.True(Field<bool>(swarm, "isBossActive"));
        Kill(boss);
        Play("wait 0.2");
        Assert.Equal(0, Field<int>(game, "bossesActivated"));
        Assert.Contains(Music, Singleton<AudioDataStore>.Instance.InGameAudioClipsList);
        Assert.False(Field<bool>(swarm, "isBossActive"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MapEventsFillTheGridAroundThePlayerAndFollowIt()
    {
        Boot(FromMenu);
        Play("wait 0.2");
        MapNodesManager map = SceneSingleton<MapNodesManager>.Instance;
        Dictionary<Vector3, IMapNode> nodes = Field<Dictionary<Vector3, IMapNode>>(map, "mapNodes");
        Dictionary<Vector3, PrefabTypes> types = Field<Dictionary<Vector3, PrefabTypes>>(map, "mapNodeType");
        float[] cells = { -60, -20, 20, 60 };
        Assert.Equal(cells.SelectMany(x => cells.Select(y => new Vector3(x, y))).OrderBy(v => v.x).ThenBy(v => v.y),
            nodes.Keys.OrderBy(v => v.x).ThenBy(v => v.y));
        List<Vector3> easy = Field<List<Vector3>>(map, "easyEvents");
        foreach (Vector3 cell in easy) Assert.Contains(types[cell], new[] { PrefabTypes.MapEvents_Empty, PrefabTypes.MapEvents_AsteroidField });
        // The other cells deal out every event type of the mission's list, in turn.
        Assert.Equal(GameScenes.Data.Missions[0].MissionsObjectiveList[0].objectiveAIConfiguration.mapEventsList.OrderBy(t => t),
            nodes.Keys.Where(k => !easy.Contains(k)).Select(k => types[k]).Distinct().OrderBy(t => t));

        StationEventController station = nodes.Values.OfType<StationEventController>().First();
        Assert.NotEmpty(station.GetComponentsInChildren<AIStationPartController>());
        Assert.NotEmpty(station.GetComponentsInChildren<AIGuardUnitController>());
        Assert.NotEmpty(nodes.Values.OfType<AsteroidField>());
        Assert.NotNull(nodes.Values.OfType<SpawnerStationEventController>().First().GetComponentInChildren<SpawnerStation>());

        // A container drops a pack of its own rarity; a field emptied of containers stays empty for good.
        ContainerField field = nodes.Values.OfType<ContainerField>().First();
        Vector3 fieldCell = nodes.First(kv => kv.Value == (IMapNode)field).Key;
        foreach (ContainerObject container in Field<List<ContainerObject>>(field, "containerObjectsList").ToList())
        {
            RewardPackObjectController[] before = All<RewardPackObjectController>();
            Kill(container);
            RewardPackObjectController pack = All<RewardPackObjectController>().Except(before).Single();
            Assert.Equal(Field<RarityTypes>(container, "containerRarity"), pack.GetPackRarityType());
        }

        // The grid follows the player (rebuilt as it leaves a cell's trigger); cells left behind are let go, and the
        // emptied field's cell is not dealt again.
        Player.position = new Vector3(20, 0, 0); // up the column of cells at x = 20, through their triggers
        for (int i = 0; i < 120; i++) { Player.position += new Vector3(0, 2, 0); Host.Step(); }
        Play("wait 0.2");
        Assert.Equal(16, nodes.Count);
        Assert.InRange((nodes.Keys.Min(k => k.y) + nodes.Keys.Max(k => k.y)) / 2, Player.position.y - 80, Player.position.y);
        Assert.False(field.gameObject.activeSelf);
        for (int i = 0; i < 120; i++) { Player.position -= new Vector3(0, 2, 0); Host.Step(); }
        Play("wait 0.2");
        Assert.InRange(fieldCell.x, nodes.Keys.Min(k => k.x), nodes.Keys.Max(k => k.x));
        Assert.InRange(fieldCell.y, nodes.Keys.Min(k => k.y), nodes.Keys.Max(k => k.y));
        Assert.DoesNotContain(fieldCell, nodes.Keys);
        Assert.Equal(15, nodes.Count); // the 4x4 grid less that cell
        Assert.Empty(Host.Exceptions);

        // SLIPS 8 (check): with emptyFirstLayerMapNodes set, the four cells nearest the origin hold no event (with the
        // easy cells checked first, this seed deals asteroid fields there).
        Start(Short("Survival", 5, c => c.emptyFirstLayerMapNodes = true), false, seed: 3);
        Play("wait 0.2");
        map = SceneSingleton<MapNodesManager>.Instance;
        types = Field<Dictionary<Vector3, PrefabTypes>>(map, "mapNodeType");
        Assert.All(Field<List<Vector3>>(map, "emptyEventsPoss"), cell => Assert.Equal(PrefabTypes.MapEvents_Empty, types[cell]));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ASpawnerStationWhoseCapTheHeatLowersReleasesNoShipsOverIt()
    {
        // Its cap drops from 3 ships to 1 as the heat passes 0.2 (6 s into a 30 s run), with its 3 ships still flying.
        SpawnType Cap(int ships, float heat) => new SpawnType { SpawnObjectsList = new List<PrefabTypes> { PrefabTypes.AI_Kamikaze_1 }, maxSpawnCount = ships, timeBetweenSpawns = 0.5f, selectHeatPercent = heat };
        Start(Short("Survival", 0.5f, c => c.HeatSpawnersList = new List<SpawnType> { Cap(3, 0), Cap(1, 0.2f) }), false);
        AISpawner spawner = All<AISpawner>().First();
        Player.position = spawner.transform.position + new Vector3(29, 0, 0);
        Until(() => Field<int>(spawner, "activeSpawnes") == 3, 5);
        Until(() => Field<int>(spawner, "maxSpawnes") == 1, 10);
        Play("wait 2");
        Assert.InRange(Field<int>(spawner, "activeSpawnes"), 0, 3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ABossDestroyedWhileBoostingStopsItsEngineSoundAndTakesNoMoreHeatUpdates()
    {
        Start(Short("Bounty", 5), true);
        AfterPan();
        SceneSingleton<AIBossSpawner>.Instance.SpawnBossWave(new List<PrefabTypes> { PrefabTypes.AI_MidBoss }, 50);
        Until(() => Time.timeScale == 1, 10);
        AIBossUnit boss = Boss(AIThreatLevel.MidBoss);
        AIBossBoostSystem boost = boss.GetComponent<AIBossBoostSystem>();
        // Activated near the player, it boosts at the player once farther than 10 ahead of it.
        Player.position = boss.transform.position + new Vector3(6, 0, 0);
        Play("wait 0.5");
        Until(() => Field<bool>(boost, "isBoostOn"), 10, () => Player.position = boss.transform.position + boss.transform.right * 15);
        AudioSource engines = Field<AudioSource>(boost, "enginesAudioSource");
        AudioClip sound = engines.clip;
        Assert.True(engines.isPlaying && engines.loop);
        Kill(boss);
        Assert.False(engines.isPlaying && engines.clip == sound); // (the source may go on to the explosion's sound)
        Play("wait 3");
        GameHeatManager heat = SceneSingleton<GameHeatManager>.Instance;
        Assert.DoesNotContain(Field<Action<float>>(heat, "OnHeatTimerChange").GetInvocationList(), d => d.Target == (object)boss);
        Assert.Empty(Host.Exceptions);
    }
}
