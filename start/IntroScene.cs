/*
 * Creates the boot scene's persistent singletons, each on its own root object with its fields
 * given as name and value pairs, followed by the intro logos and a camera. The reward assets are
 * first registered as resources, unless they are already loadable. Inside the build callback, the
 * local function Single records every singleton root in order. Once GameBuildManager has been told
 * which build to prepare, the intro objects are added, and all roots are filled and then activated
 * in creation order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The boot scene: every persistent singleton on its own root (a later copy destroys its whole object), created in
/// the order their Awake/OnEnable need (Steam objects, then SaveSystem before the stores that read saves, then
/// GameBuildManager), and the intro logos that lead to the main menu.
/// </summary>
public static class IntroScene
{
    /// <summary>
    /// Registers the reward resources before Host.Build, so they are already loadable while the
    /// scene is built.
    /// </summary>
    public static void Build(GameData data)
    {
        // Checks for the first reward only; once it can be loaded, a later boot skips
        // registration, so the rewards are not registered twice.
        if (!Resources.LoadAll<Reward>("Scriptable Objects").Contains(data.Rewards[0]))
        {
            Host.RegisterResources("Scriptable Objects", data.Rewards.ToArray());
        }

        Host.Build(() =>
        {
            List<GameObject> roots = new List<GameObject>();
            // Creates a named root, adds T with its fields, and records the root so the final loop
            // fills and activates it.
            GameObject Single<T>(string name, params object[] fields) where T : Component
            {
                GameObject go = Obj(name);
                Add<T>(go, fields);
                roots.Add(go);
                return go;
            }

            // Steam: awake before GameBuildManager switches them off, so their Instance exists (GameLeaderboardManager).
            GameObject steamManager = Single<SteamManager>("SteamManager");
            GameObject steamAchievements = Single<SteamAchievementsManager>("SteamAchievementsManager");
            GameObject steamLeaderboard = Single<SteamLeaderboardManager>("SteamLeaderboardManager");
            GameObject steamStats = Single<SteamStatsManager>("SteamStatsManager");

            Single<AnalyticsManager>("AnalyticsManager");
            // The pool receives its prefab list here, and GameScene's objects rely on it.
            Single<MasterPool>("MasterPool", "prefabsList", data.PoolPrefabs);
            Single<AudioSlidersController>("AudioSlidersController");

            // SaveSystem.OnEnable starts the save (FBPP); on a first run ResetGame finds the two stores below.
            Single<SaveSystem>("SaveSystem");
            // Escape is the only ignored key code.
            Single<InputDataStore>("InputDataStore", "ignoredKeyCodes", List(KeyCode.Escape), "defaultInputKeyCodesList", data.InputDefaults);
            Single<RewardDataStore>("RewardDataStore", "packReward", data.PackReward, "rewardsUnlockedList", data.StartRewards,
                "rewardRarityList", data.Rarities, "buffRewardColor", new Color(0.3f, 0.9f, 0.3f), "deBuffRewardColor", new Color(0.9f, 0.3f, 0.3f),
                "cursedRewardPack", data.CursedPack, "allRewardPacksList", data.RewardPacks);
            // Reads the table from disk while the scene is built.
            Single<LocalizationSystem>("LocalizationSystem", "localizationTable", LocalizationTable());
            // One font entry per Languages value, each with a new font asset named after that
            // value plus "Font".
            Single<LocalizationFontStore>("LocalizationFontStore", "fontsList", Enum.GetValues(typeof(Languages)).Cast<Languages>()
                .Select(x => new Font { language = x, languageFont = new TMPro.TMP_FontAsset { name = x + "Font" } }).ToList());

            GameObject audio = Single<AudioManager>("AudioManager", "audioClipObjectsList", data.AudioClips);
            GameObject music = Single<BackgroundAudioManager>("BackgroundAudioManager");
            // The AudioSource is added after the component already exists, so it is supplied with
            // Set.
            Set(music.GetComponent<BackgroundAudioManager>(), "audioSource", music.AddComponent<AudioSource>());
            // One main-menu track, two in-game tracks and one boss track, each a bare named clip.
            Single<AudioDataStore>("AudioDataStore", "MainMenuBackgroundAudioClipsList", List(Clip("MainMenuMusic")),
                "InGameAudioClipsList", List(Clip("InGameMusic1"), Clip("InGameMusic2")), "InGameBossAudioClipsList", List(Clip("BossMusic")));

            Single<DemoBuildManager>("DemoBuildManager", "avilableDemoRewardsList", data.DemoRewards, "avilableDemoMissionsList", data.DemoMissions);
            Single<TestingManager>("TestingManager");
            Single<TimeScaleManager>("TimeScaleManager");
            Single<MetaEconomySystem>("MetaEconomySystem");
            Single<MissionDataStore>("MissionDataStore", "missionsList", data.Missions, "DifficultiesList", data.Difficulties);
            Single<CurserManager>("CurserManager", "CurserDatasList", data.Cursors);
            Single<RatingDataStore>("RatingDataStore", "LetterRatingsList", data.LetterRatings, "RatingTypesList", data.RatingTypes,
                "AIHealthToDestructionRate", 10);
            Single<PlayerDataStore>("PlayerDataStore", "HQCore", data.HQCore, "mainTurretCore", data.HQTurretCore,
                "playerDronesList", data.PlayerDrones, "PlayerScrapsSprites", Sprites("PlayerScrap", 3),
                "playerHitColor", new Color(1f, 0.4f, 0.4f), "playerRepairColor", new Color(0.4f, 1f, 0.4f));
            Single<AIDataStore>("AIDataStore", "bossSprite", new Sprite { name = "Boss" }, "MaxHeat", 100f,
                "BlueColor", new Color(0.3f, 0.5f, 1f), "RedColor", new Color(1f, 0.3f, 0.3f), "GreenColor", new Color(0.3f, 1f, 0.5f),
                "aIDisabledColor", Color.grey, "threatsLevelSprites", Sprites("Threat", 7), "spawnersSpritesList", Sprites("Spawner", 2),
                "stationSpawnersSpritesList", Sprites("StationSpawner", 2), "FederationGuardsLevelSprites", Sprites("FedGuard", 7),
                "ASVWGuardsLevelSprites", Sprites("AsvwGuard", 7), "GuardsThreatsLevelSprites", Sprites("GuardThreat", 7),
                "FederationStationCoreSprite", new Sprite { name = "FedStationCore" }, "ASVWStationCoreSprite", new Sprite { name = "AsvwStationCore" },
                "FederationStationsLevelSprites", Sprites("FedStation", 7), "ASVWStationsLevelSprites", Sprites("AsvwStation", 7),
                "StationsThreatsLevelSprites", Sprites("StationThreat", 7), "FederationScrapsSprites", Sprites("FedScrap", 3),
                "ASVWScrapsSprites", Sprites("AsvwScrap", 3), "spawningPauseAfterBoss", 10f, "aICoreList", data.AICores,
                "aIGuardUnitList", data.GuardUnits, "aIStationPartsList", data.StationParts, "aIBossPartsList", data.BossParts);
            Single<CoresDataStore>("CoresDataStore", "clockedCoreColor", new Color(0.5f, 0.5f, 1f, 0.5f), "walledCoreAddedHealth", 50f,
                "walledCoreSprite", new Sprite { name = "WalledCore" }, "highLightedCoreColor", new Color(1f, 1f, 0.5f),
                "coreHealthSprites", Sprites("CoreHealth", 4), "mainCoreHealthSprites", Sprites("MainCoreHealth", 4));
            // Each list holds three values, one per level, for example chain jumps of 1, 2 and 3.
            Single<ChipsDataStore>("ChipsDataStore", "MammothAreaPercentBoost", List(0.25f, 0.5f, 0.75f), "MammothDamagePercentBoost", List(0.25f, 0.5f, 0.75f),
                "MammothProjectileSizePercentBoost", List(0.25f, 0.5f, 0.75f), "chainProjectileRCT", data.ClosestRadar,
                "chainTargetJumpCount", List(1, 2, 3), "chainTargetRange", List(5f, 6f, 7f), "chainDamagePercent", List(0.5f, 0.6f, 0.7f),
                "PiercingTargetCount", List(2, 3, 4), "shrapnelProjectile", data.ShrapnelProjectile, "shrapnelProjectileCount", List(3, 4, 5),
                "shrapnelDamagePercent", List(0.3f, 0.4f, 0.5f), "ExplosionEffectArea", List(1f, 1.5f, 2f), "ExplosionDamagePercent", List(0.5f, 0.6f, 0.7f));
            // Layer indices become single-bit masks, for example layer n becomes 1 << n.
            Single<DetectionDataStore>("DetectionDataStore", "MapNodeLayer", (LayerMask)(1 << GameData.MapNodeLayer),
                "playerLayer", (LayerMask)(1 << GameData.PlayerLayer), "enemyLayer", (LayerMask)(1 << GameData.EnemyLayer),
                "playerTag", GameData.PlayerTag, "shieldTag", GameData.ShieldTag);
            Single<TurretsDataStore>("TurretsDataStore");
            Single<ParticlesSystem>("ParticlesSystem");
            Single<UpgradeTreeDataStore>("UpgradeTreeDataStore", "rarityTreeValuesList", data.RarityTreeValues);
            Single<GameAchievementsManager>("GameAchievementsManager");
            Single<GameLeaderboardManager>("GameLeaderboardManager");
            Single<GoToURL>("GoToURL");
            Single<PlayerDecorationManager>("PlayerDecorationManager");

            GameObject scenes = Single<ScenesManager>("ScenesManager");
            Image fade = Obj("FadeSceneBackground", scenes.transform).AddComponent<Image>();
            // The fade image starts fully transparent, at alpha 0.
            fade.color = new Color(0f, 0f, 0f, 0f);
            Set(scenes.GetComponent<ScenesManager>(), "fadeSceneBackground", fade);

            // Last: its Awake needs AnalyticsManager, DemoBuildManager, the save and both stores; configured as the Steam demo.
            GameObject build = Single<GameBuildManager>("GameBuildManager", "steamObjects",
                List(steamManager, steamAchievements, steamLeaderboard, steamStats));
            // GameScenes.FullGame is set at boot and chooses between the full-game and demo setup.
            if (GameScenes.FullGame) build.GetComponent<GameBuildManager>().GetSteamFullGameReady();
            else build.GetComponent<GameBuildManager>().GetSteamDemoReady();

            // The logo objects and the camera are not made through Single, so they are appended to
            // roots in the final loop.
            GameObject intro = Obj("IntroSceneManager");
            SpriteRenderer studio = Obj("StudioLogo", intro.transform).AddComponent<SpriteRenderer>();
            SpriteRenderer game = Obj("GameLogo", intro.transform).AddComponent<SpriteRenderer>();
            // Two logos, studio then game, animated with a short tween and faded with a fully
            // transparent white.
            Add<IntroSceneManager>(intro, "animationDuration", TweenDuration.Short, "logosList", List(studio, game),
                "alpha0Color", new Color(1f, 1f, 1f, 0f));
            GameObject camera = Obj("IntroCamera");
            camera.tag = "MainCamera";
            Camera cam = camera.AddComponent<Camera>();
            cam.orthographic = true;

            // Fills and activates in creation order, singletons first and then the logos and
            // camera.
            foreach (GameObject root in roots.Concat(new[] { intro, camera }))
            {
                Fill(root);
                root.SetActive(true);
            }
        });
    }

    private static TextAsset LocalizationTable()
    {
        // Localization.tsv is read from the application's base directory; File.ReadAllText throws
        // if the file is missing.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Localization.tsv"))) { name = "Localization" };
    }

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Names are numbered from zero, so Sprites("Threat", 7) gives Threat0 to Threat6.
    /// </summary>
    private static List<Sprite> Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToList();
}
