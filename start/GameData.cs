/*
 * Builds the game's whole data set in code. Create makes one GameData and then runs settings,
 * weapons, rewards, the pool, AI and missions in that order, because each step looks up what an
 * earlier one stored, such as Radars[1], the Cores and Drones dictionaries, RewardPacks and
 * Patrol. Assets come from SceneKit's Asset and Set helpers, called with a name and then
 * alternating field names and values. The public lists and dictionaries are the shared state: the
 * scene builders read them, and the Prefabs helpers receive this instance. At the end, every asset
 * that Assets() yields is handed to FillObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game's data assets (what the editor keeps as ScriptableObjects and prefabs): the fewest items
/// that let every job run with more than one item.
/// </summary>
public class GameData
{
    // Layers and tags (DetectionDataStore; player cores on layer 6, as PlayerBuildingManager expects).
    public const int PlayerLayer = 6, EnemyLayer = 7, MapNodeLayer = 8;
    public const string PlayerTag = "Player", ShieldTag = "Shield";
    // Each boss adds this Boss rating; analytics counts bosses as rating / the Boss rating type's value.
    public const int BossRating = 1000;
    // Map events sit on a grid of this spacing (MissionAIConfiguration.distanceBetweenNodes).
    public const int NodeDistance = 40;

    // Shared with the scene builders:
    public List<Mission> Missions = new List<Mission>();          // MissionDataStore.missionsList, one a mode
    public List<Mission> DemoMissions = new List<Mission>();      // a proper subset, DemoBuildManager
    public List<Reward> Rewards = new List<Reward>();             // every Reward asset (Resources "Scriptable Objects")
    public List<Reward> DemoRewards = new List<Reward>();         // a proper subset, DemoBuildManager
    public List<TipObject> Tips = new List<TipObject>();          // LoadingPanelContorller.tipsList
    public RadarConfiguration ClosestRadar;                       // pickables (RewardSystemManager, ScrapsManager)
    public List<PoolPrefab> PoolPrefabs = new List<PoolPrefab>(); // MasterPool registry

    /// <summary>
    /// Keyed by mode name. CreateMissions fills it with six entries (Survival, StationDestroy,
    /// StationProtect, Bounty, Guardian, Endless), and each mission's objectives reuse the same
    /// prefab.
    /// </summary>
    public Dictionary<string, GameObject> ModePrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// CreateSettings fills this with three entries, Easy, Normal and Hard, whose enemy damage and
    /// health modifiers are 0.75, 1 and 1.5.
    /// </summary>
    public List<Difficulty> Difficulties;
    /// <summary>
    /// Filled by Config inside CreateMissions in creation order: Survival, Station, Convoy,
    /// Endless. The Station and Convoy entries are each shared by two missions.
    /// </summary>
    public List<MissionAIConfiguration> AIConfigurations = new List<MissionAIConfiguration>();

    // Rewards: the starting (unlocked) ones, packs, rarities, the lab's nodes and the toggle screen's groups.
    public List<Reward> StartRewards = new List<Reward>();
    public List<List<Reward>> TreeNodeRewards = new List<List<Reward>>();    // UpgradeTreeNode.nodeRewardsList, in tree order (locked rewards)
    public List<List<Reward>> ToggleRewardGroups = new List<List<Reward>>(); // ToggleRewardController.rewardsList
    /// <summary>
    /// Holds Weapons, Systems and Utility in that order. CreateAI indexes it by position, with
    /// RewardPacks[0] as Weapons and [1] as Systems, so reordering changes what bosses drop.
    /// </summary>
    public List<RewardPack> RewardPacks = new List<RewardPack>();
    /// <summary>
    /// Kept outside RewardPacks, so the copies of RewardPacks given to station parts never include
    /// it. Assets() therefore lists it on its own.
    /// </summary>
    public RewardPack CursedPack;
    /// <summary>
    /// The Pack block reward. It belongs to no pack and sits in the last tree node. Its cost is
    /// overridden to 150 after AddReward.
    /// </summary>
    public Reward PackReward;
    public List<RewardRarity> Rarities;
    public List<RarityTreeValue> RarityTreeValues;
    /// <summary>
    /// Filled by AddReward with the indexer, so a second reward with the same name replaces the
    /// first entry while Rewards keeps both.
    /// </summary>
    public Dictionary<string, Reward> RewardsByName = new Dictionary<string, Reward>();

    // Player, cores, weapons.
    public MainCore HQCore;
    /// <summary>
    /// Same instance as Cores["Gatling"]; the AddCore call that fills the dictionary returns it.
    /// HQCore is not in Cores, which is why Assets() adds it separately.
    /// </summary>
    public TurretCore HQTurretCore;
    /// <summary>
    /// Holds the Scraper drone instance twice, as two entries of one object.
    /// </summary>
    public List<Drone> PlayerDrones = new List<Drone>();
    /// <summary>
    /// Keys drop the "Core_" prefix that the asset name and coreNameID carry. For example, key
    /// "Cannon" maps to the asset "Core_Cannon". CreateRewards, CreateAI and CreateMissions look
    /// cores up by these keys, and a missing key throws.
    /// </summary>
    public Dictionary<string, Core> Cores = new Dictionary<string, Core>();
    public Dictionary<string, Drone> Drones = new Dictionary<string, Drone>();
    public Projectile ShrapnelProjectile;
    public List<RadarConfiguration> Radars = new List<RadarConfiguration>();
    public Dictionary<PrefabTypes, GameObject> PrefabsByType = new Dictionary<PrefabTypes, GameObject>();

    // AI.
    public List<CoreAIHeat> AICores = new List<CoreAIHeat>();
    public List<AIGuardUnit> GuardUnits = new List<AIGuardUnit>();
    public List<AIStationPart> StationParts = new List<AIStationPart>();
    public List<AIBossPart> BossParts = new List<AIBossPart>();
    public List<AIStationPart> MissionStationParts = new List<AIStationPart>();
    /// <summary>
    /// Returned by Prefabs.Patrol in CreateAI and read by Config in CreateMissions, so CreateAI
    /// must run first.
    /// </summary>
    public GameObject Patrol;

    // Settings and UI data.
    public List<InputKeyCode> InputDefaults;
    /// <summary>
    /// One entry per cursor type. The hand gets 61 textures, named HandCursor0 to HandCursor60;
    /// every other type gets one texture.
    /// </summary>
    public List<CurserData> Cursors;
    public List<LetterRating> LetterRatings;
    public List<RatingType> RatingTypes;
    public List<AudioClipObject> AudioClips = new List<AudioClipObject>();

    /// <summary>
    /// The order of these calls is required: weapons read ClosestRadar and Radars[1], rewards read
    /// the Cores and Drones dictionaries, AI reads RewardPacks and cores, and missions read Patrol,
    /// RewardPacks and cores.
    /// </summary>
    public static GameData Create()
    {
        GameData data = new GameData();
        data.CreateSettings();
        data.CreateWeapons();
        data.CreateRewards();
        Prefabs.CreatePool(data);
        data.CreateAI();
        data.CreateMissions();
        // Runs last, so every list that Assets() concatenates is already filled when the query is
        // enumerated.
        foreach (ScriptableObject asset in data.Assets()) FillObject(asset, null);
        return data;
    }

    /// <summary>
    /// A deferred LINQ query, evaluated when the loop in Create enumerates it. The AI, Gun and EMP
    /// cores appear twice, once through Cores.Values and again through AICores. Projectiles,
    /// turrets, mines, chips and audio clips are not part of it.
    /// </summary>
    private IEnumerable<ScriptableObject> Assets() => Rewards.Cast<ScriptableObject>().Concat(Cores.Values).Concat(Drones.Values).Concat(RewardPacks)
        .Concat(new ScriptableObject[] { CursedPack, HQCore }).Concat(Missions).Concat(AIConfigurations).Concat(GuardUnits)
        .Concat(StationParts).Concat(MissionStationParts).Concat(BossParts).Concat(AICores.Select(x => x.aICore)).Concat(Radars).Concat(Tips);

    private void CreateSettings()
    {
        // Each later difficulty raises enemy damage and health by the same factor, from 0.75 up to
        // 1.5.
        Difficulties = List(
            new Difficulty { diffecultyTextID = "Difficulty_Easy", difficultyType = DifficultyTypes.Easy, enemiesDamageModifier = 0.75f, enemiesHealthModifier = 0.75f },
            new Difficulty { diffecultyTextID = "Difficulty_Normal", difficultyType = DifficultyTypes.Normal, enemiesDamageModifier = 1f, enemiesHealthModifier = 1f },
            new Difficulty { diffecultyTextID = "Difficulty_Hard", difficultyType = DifficultyTypes.Hard, enemiesDamageModifier = 1.5f, enemiesHealthModifier = 1.5f });
        // One default key per input type: WASD for movement, Q for radar, E for build, left mouse
        // for shoot and left shift for boost.
        InputDefaults = List(
            Key("Controls_MoveUp", InputTypes.MoveUp, KeyCode.W), Key("Controls_MoveDown", InputTypes.MoveDown, KeyCode.S),
            Key("Controls_MoveLeft", InputTypes.MoveLeft, KeyCode.A), Key("Controls_MoveRight", InputTypes.MoveRight, KeyCode.D),
            Key("Controls_Radar", InputTypes.Radar, KeyCode.Q), Key("Controls_Build", InputTypes.Build, KeyCode.E),
            Key("Controls_Shoot", InputTypes.Shoot, KeyCode.Mouse0), Key("Controls_Boost", InputTypes.Boost, KeyCode.LeftShift));
        // The hand cursor shows a count (pieces to place, switches...) up to the 60-core limit.
        Cursors = new[] { CurserTypes.Normal, CurserTypes.Shooting, CurserTypes.ShootingDisabled, CurserTypes.Hand }
            .Select(t => new CurserData { curserType = t, hotSpot = new Vector2(0.5f, 0.5f),
                cursorTexturesList = Enumerable.Range(0, t == CurserTypes.Hand ? 61 : 1).Select(i => new Texture2D(32, 32) { name = t + "Cursor" + i }).ToList() })
            .ToList();
        // Totals include the mode's MissionCompleted rating (25000 by default), so a won run rates C or better.
        LetterRatings = List(Letter("F", 0, 5), Letter("D", 5000, 10), Letter("C", 20000, 20), Letter("B", 30000, 35), Letter("A", 45000, 50), Letter("S", 70000, 75));
        // Each title ID is paired with a global::RatingTypes value. The global:: prefix separates
        // the enum from this class's RatingTypes field of the same name.
        RatingTypes = List(
            Rating("Rating_Destruction", global::RatingTypes.Destruction, 1), Rating("Rating_Boss", global::RatingTypes.Boss, BossRating),
            Rating("Rating_PartsBuilt", global::RatingTypes.PartsBuilt, 10), Rating("Rating_TimeSurvived", global::RatingTypes.TimeSurvived, 1),
            Rating("Rating_PacksOpened", global::RatingTypes.PacksOpened, 15), Rating("Rating_MissionCompleted", global::RatingTypes.MissionCompleted, 1000),
            Rating("Rating_Bonus", global::RatingTypes.BonusRating, 1));
        // The rarity chances add up to 100 (60 + 25 + 10 + 5).
        Rarities = List(
            new RewardRarity { rarity = RarityTypes.Common, rarityColor = new Color(0.8f, 0.8f, 0.8f), rarityChance = 60 },
            new RewardRarity { rarity = RarityTypes.Rare, rarityColor = new Color(0.3f, 0.6f, 1f), rarityChance = 25 },
            new RewardRarity { rarity = RarityTypes.Epic, rarityColor = new Color(0.7f, 0.3f, 1f), rarityChance = 10 },
            new RewardRarity { rarity = RarityTypes.Legendery, rarityColor = new Color(1f, 0.7f, 0.2f), rarityChance = 5 });
        // The tree value per rarity is 1, 2, 3 and 5, so a Legendary counts as five Commons.
        RarityTreeValues = List(
            new RarityTreeValue { rarity = RarityTypes.Common, rarityValue = 1 }, new RarityTreeValue { rarity = RarityTypes.Rare, rarityValue = 2 },
            new RarityTreeValue { rarity = RarityTypes.Epic, rarityValue = 3 }, new RarityTreeValue { rarity = RarityTypes.Legendery, rarityValue = 5 });
        // Iterates every AudioClipTypes value, so adding an enum member adds a clip asset named
        // "Audio_" plus the member name.
        foreach (AudioClipTypes type in Enum.GetValues(typeof(AudioClipTypes)))
        {
            // None is skipped, so no asset exists for it.
            if (type == AudioClipTypes.None) continue;
            // Only these three types loop. Looping clips get 100 copies played at once; every
            // other clip gets 5.
            bool loop = type == AudioClipTypes.HQ_Engine_Boost || type == AudioClipTypes.Gun_Flame || type == AudioClipTypes.Explosion_BlackHole;
            AudioClips.Add(Asset<AudioClipObject>("Audio_" + type, "audioClipEnum", type, "audioClipList", List(new AudioClip { name = type.ToString() }),
                "isLoopable", loop, "copiesPlayedAtOnce", loop ? 100 : 5, "volume", 1f));
        }
        // ClosestRadar must be the first entry, so that Radars[1], used by the Cannon core and the
        // Engineer drone, is the lowest-health radar added next.
        ClosestRadar = Asset<ClosetTargetRadarConfiguration>("Radar_Closest");
        Radars.Add(ClosestRadar);
        Radars.Add(Asset<LowestHealthTargetRadarConfiguration>("Radar_LowestHealth"));
        Tips.Add(Asset<TipObject>("Tip_Move"));
        Tips.Add(Asset<TipObject>("Tip_Build"));
    }

    /// <summary>
    /// Wraps the given chip types in a ChipsContainer. Chips() with no arguments yields an empty
    /// list, which the AI and shrapnel bullets use to replace the all-chips default.
    /// </summary>
    private static ChipsContainer Chips(params ChipTypes[] chips) => Set(new ChipsContainer(), "activatedChipsList", chips.ToList());

    /// <summary>
    /// Six chip types, used as the default for player projectiles and the basic mine.
    /// </summary>
    private static readonly ChipTypes[] AllChips = { ChipTypes.Shrapnel, ChipTypes.Exploding, ChipTypes.Piercing, ChipTypes.Chain, ChipTypes.Mammoth, ChipTypes.HQControl };

    /// <summary>
    /// Every bullet starts with equal min and max damage, all chips, a lifetime of 1.5 and a sprite
    /// named after the asset. The extra pairs go to Set after that, so the shrapnel bullet passes a
    /// projectileLifeTime of 0.5 after the 1.5 default.
    /// </summary>
    private T Bullet<T>(string name, PrefabTypes prefab, float damage, float speed, params object[] fields) where T : BasicProjectile
    {
        T projectile = Asset<T>(name, "projectilePrefab", prefab, "projectileDamage", new Damage(damage, damage),
            "activatableChips", Chips(AllChips), "projectileSpeed", speed, "projectileLifeTime", 1.5f, "projectileSprite", new Sprite { name = name });
        return Set(projectile, fields);
    }

    /// <summary>
    /// The sprite is named after the turret asset.
    /// </summary>
    private ProjectileTurret Gun(string name, GameObject turretObject, AudioClipTypes sound) =>
        Asset<ProjectileTurret>(name, "turretObject", turretObject, "turretSprite", new Sprite { name = name }, "fireAudioClipType", sound);

    private static Turret TurretOf(string name, GameObject turretObject) => Asset<Turret>(name, "turretObject", turretObject, "turretSprite", new Sprite { name = name });

    /// <summary>
    /// Defaults are heat 1, rate prize 5 and scraps 2. The AI cores pass coreScraps 0 among the
    /// extras, which reach Set after the defaults. The dictionary entry and the returned reference
    /// are the same object.
    /// </summary>
    private T AddCore<T>(string key, params object[] fields) where T : Core
    {
        T core = Asset<T>("Core_" + key, "coreNameID", "Core_" + key, "coreHeat", 1, "coreRatePrize", 5, "coreScraps", 2);
        Cores[key] = Set(core, fields);
        return core;
    }

    private void CreateWeapons()
    {
        // Player bullets use damage 6 and speed 20 for the Gatling, and 12 and 14 with a 1.5 area
        // for the cannon shell. The AI bullet is weaker at 3 and 12 and carries no chips.
        BasicProjectile gatlingBullet = Bullet<BasicProjectile>("Projectile_Gatling", PrefabTypes.Projectile_Basic, 6, 20);
        AreaBasicProjectile shell = Bullet<AreaBasicProjectile>("Projectile_Cannon", PrefabTypes.Projectile_Area, 12, 14, "projectileEffectArea", 1.5f);
        BasicProjectile aiBullet = Bullet<BasicProjectile>("Projectile_AI", PrefabTypes.Projectile_Basic, 3, 12, "activatableChips", Chips());
        ShrapnelProjectile = Bullet<BasicProjectile>("Projectile_Shrapnel", PrefabTypes.Projectile_Basic, 2, 15, "activatableChips", Chips(), "projectileLifeTime", 0.5f);

        // Both guns come from the same turret controller type. The AI cores below reuse these two
        // turret assets.
        ProjectileTurret gatlingGun = Gun("Turret_Gatling", Prefabs.Turret<BasicProjectileTurretController>("TurretObject_Gatling"), AudioClipTypes.Gun_Gatling);
        ProjectileTurret cannonGun = Gun("Turret_Cannon", Prefabs.Turret<BasicProjectileTurretController>("TurretObject_Cannon"), AudioClipTypes.Gun_Cannon);

        // Built directly with Asset rather than AddCore, so it is outside Cores. It has zero
        // scraps and cannot take chips.
        HQCore = Asset<MainCore>("Core_HQ", "coreNameID", "Core_HQ", "CoreHealth", 200f, "coreScraps", 0, "isChipable", false, "isClockable", false);
        // Gatling fires 4 shots at 360 rotation speed. Cannon fires 1 at 180 and targets through
        // Radars[1], not the closest-target radar.
        HQTurretCore = AddCore<ProjectileCore>("Gatling", "CoreHealth", 40f, "coreTurret", gatlingGun, "radarConfiguration", ClosestRadar,
            "turretRange", RangeType.Medium, "turretRateOfFire", 4f, "turretRotateSpeed", 360f, "coreProjectile", gatlingBullet);
        AddCore<ProjectileCore>("Cannon", "CoreHealth", 50f, "coreTurret", cannonGun, "radarConfiguration", Radars[1],
            "turretRange", RangeType.Long, "turretRateOfFire", 1f, "turretRotateSpeed", 180f, "coreProjectile", shell);
        // The AI variants share the player turret assets but carry weaker projectiles and slower
        // fire rates. Gun fires at 1, Cannon at 0.5 and EMP at 0.3.
        AddCore<ProjectileCore>("AIGun", "CoreHealth", 20f, "coreScraps", 0, "coreTurret", gatlingGun, "radarConfiguration", ClosestRadar,
            "turretRange", RangeType.Medium, "turretRateOfFire", 1f, "turretRotateSpeed", 180f, "coreProjectile", aiBullet);
        AddCore<ProjectileCore>("AICannon", "CoreHealth", 30f, "coreScraps", 0, "coreTurret", cannonGun, "radarConfiguration", ClosestRadar,
            "turretRange", RangeType.Long, "turretRateOfFire", 0.5f, "turretRotateSpeed", 120f, "coreProjectile",
            Bullet<AreaBasicProjectile>("Projectile_AICannon", PrefabTypes.Projectile_Area, 6, 10, "projectileEffectArea", 1f, "activatableChips", Chips()));

        // An EMP bullet of damage 1 that stuns for 1.5, fired through the Gatling turret asset.
        AddCore<ProjectileCore>("AIEMP", "CoreHealth", 20f, "coreScraps", 0, "coreTurret", gatlingGun, "radarConfiguration", ClosestRadar,
            "turretRange", RangeType.Medium, "turretRateOfFire", 0.3f, "turretRotateSpeed", 120f, "coreProjectile",
            Bullet<EMPBasicProjectile>("Projectile_AIEMP", PrefabTypes.Projectile_EMP, 1, 10, "stunDuration", 1.5f, "activatableChips", Chips()));

        // The shield core is the only one whose activatable chips are limited to Mammoth.
        AddCore<ShieldCore>("Shield", "CoreHealth", 40f, "coreTurret", TurretOf("Turret_Shield", Prefabs.Turret<ShieldTurretController>("TurretObject_Shield")),
            "ShieldRange", 2.5f, "maxShieldHealth", 80f, "shieldRechargeRate", 10f, "shieldRechargeDelay", 3f, "activatableChips", Chips(ChipTypes.Mammoth));
        // The fuel turret object is built by FuelTank, which also wires its child transform.
        AddCore<FuelCore>("Fuel", "CoreHealth", 30f, "coreTurret", TurretOf("Turret_Fuel", FuelTank()), "fuelCapacity", 100f);
        // The mine carries equal min and max damage of 20 and all six chips, like the player
        // bullets.
        Mine mine = Asset<Mine>("Mine_Basic", "minePrefab", PrefabTypes.Object_Mine, "mineDamage", new Damage(20, 20),
            "activatableChips", Chips(AllChips), "mineSprite", new Sprite { name = "Mine" });
        // Holds up to 6 mines with a recharge rate of 2, on a mines section object from Prefabs.
        AddCore<MinesCore>("Mines", "CoreHealth", 30f, "coreTurret", TurretOf("Turret_Mines", Prefabs.Turret<MinesTurretController>("TurretObject_Mines")),
            "coreMine", mine, "minesSectionObject", Prefabs.MinesSection(), "maxMinesCount", 6, "minesRechargeRate", 2f);
        // All three drones share the slowing-down distance of 1 but differ in speed. Scraper moves
        // at 8 with acceleration 16, Attack at 6 with 12, and Engineer at 5 with 10.
        Drone scraper = Asset<Drone>("Drone_Scraper", "droneNameID", "Drone_Scraper", "dronePrefab", PrefabTypes.Drone_Scrapper, "droneRange", RangeType.veryLong,
            "droneRadarConfiguration", ClosestRadar, "droneActionAudioType", AudioClipTypes.Drone_Scrap_PickUp, "droneActionRange", 0.3f,
            "maxMovingSpeed", 8f, "acceleration", 16f, "maxRotSpeed", 540f, "rotAcceleration", 1080f, "slowingDownDis", 1f, "droneSprite", new Sprite { name = "Scraper" });
        ProjectileDrone attack = Asset<ProjectileDrone>("Drone_Attack", "droneNameID", "Drone_Attack", "dronePrefab", PrefabTypes.Drone_Attack, "droneRange", RangeType.Medium,
            "droneRadarConfiguration", ClosestRadar, "droneActionAudioType", AudioClipTypes.Drone_Attack, "droneActionRange", 4f,
            "maxMovingSpeed", 6f, "acceleration", 12f, "maxRotSpeed", 360f, "rotAcceleration", 720f, "slowingDownDis", 1f, "droneSprite", new Sprite { name = "AttackDrone" },
            "droneProjectile", Bullet<BasicProjectile>("Projectile_Drone", PrefabTypes.Projectile_Basic, 3, 16), "droneRateOfFire", 2f);
        // Uses Radars[1], the lowest-health radar, together with a repair amount of 5 per second.
        EngineerDrone engineer = Asset<EngineerDrone>("Drone_Engineer", "droneNameID", "Drone_Engineer", "dronePrefab", PrefabTypes.Drone_Engineer, "droneRange", RangeType.Short,
            "droneRadarConfiguration", Radars[1], "droneActionAudioType", AudioClipTypes.Drone_Engineer, "droneActionRange", 0.5f,
            "maxMovingSpeed", 5f, "acceleration", 10f, "maxRotSpeed", 360f, "rotAcceleration", 720f, "slowingDownDis", 1f, "droneSprite", new Sprite { name = "EngineerDrone" },
            "droneRepairAmountPerSec", 5f);
        // These keys are what CreateRewards looks up; "Attack" is read twice there.
        Drones["Scraper"] = scraper;
        Drones["Attack"] = attack;
        Drones["Engineer"] = engineer;
        // The same scraper asset is added twice, giving the player two drones of one
        // configuration.
        PlayerDrones.AddRange(new[] { scraper, scraper });
        // Starts with 2 attack drones, up to a maximum of 4.
        AddCore<DroneCore>("Drones", "CoreHealth", 30f, "coreTurret", TurretOf("Turret_Drones", Prefabs.Turret<DroneTurretController>("TurretObject_Drones")),
            "coreDrone", attack, "DroneCount", 2, "maxDronesCount", 4);
        // Wall and Pack cores use plain turret objects and cannot take chips. The wall's health of
        // 120 is the highest of the Cores entries.
        AddCore<WallCore>("Wall", "CoreHealth", 120f, "isChipable", false, "coreTurret", TurretOf("Turret_Wall", Prefabs.Plain("TurretObject_Wall")));
        AddCore<PackCore>("Pack", "CoreHealth", 30f, "isChipable", false, "coreTurret", TurretOf("Turret_Pack", Prefabs.Plain("TurretObject_Pack")),
            "minPacksCount", 1, "maxPacksCount", 2);
        // The dictionary key and the chip asset both use the name "Chip_Piercing". The asset name
        // is unchanged because AddCore prefixes only its own core asset.
        AddCore<ChipCore>("Chip_Piercing", "CoreHealth", 30f, "isChipable", false,
            "coreChip", Asset<Chip>("Chip_Piercing", "chipType", ChipTypes.Piercing, "chipObject", Prefabs.ChipObject("ChipObject_Piercing"), "chipSprite", new Sprite { name = "Chip" }));
    }

    /// <summary>
    /// Creates the fuel turret, then points its FuelTankContoller at the transform of the child
    /// named "Fuel".
    /// </summary>
    private static GameObject FuelTank()
    {
        GameObject go = Prefabs.Turret<FuelTankContoller>("TurretObject_Fuel");
        // Prefabs.Child is expected to find a child named "Fuel" on the object just built.
        Set(go.GetComponent<FuelTankContoller>(), "fuelObject", Prefabs.Child(go, "Fuel").transform);
        return go;
    }

    private void CreateRewards()
    {
        // Each local helper builds one reward type and passes it through AddReward, so the reward
        // lands in Rewards and RewardsByName. Block looks up Cores by key, which throws on an
        // unknown key.
        Reward Block(string core, RarityTypes rarity, int count = 1) =>
            AddReward(Asset<BlockReward>("Reward_Block_" + core, "blockCore", Cores[core], "coresCount", count), rarity);
        Reward Percent(string id, RewardTypes type, float percent, RarityTypes rarity) =>
            AddReward(Asset<PercentBasicReward>(id, "rewardTextID", id, "rewardType", type, "percent", percent, "rewardSprite", new Sprite { name = id }), rarity);
        Reward Count(string id, RewardTypes type, int count, RarityTypes rarity) =>
            AddReward(Asset<CountBasicReward>(id, "rewardTextID", id, "rewardType", type, "rewardCount", count, "rewardSprite", new Sprite { name = id }), rarity);

        // Rarities chosen here also set rarity-based chances and tree values from CreateSettings.
        Reward gatling = Block("Gatling", RarityTypes.Common);
        Reward cannon = Block("Cannon", RarityTypes.Rare);
        Reward shield = Block("Shield", RarityTypes.Rare);
        Reward fuel = Block("Fuel", RarityTypes.Common);
        Reward mines = Block("Mines", RarityTypes.Epic);
        Reward drones = Block("Drones", RarityTypes.Epic);
        // The wall block grants 2 cores; every other block uses the default of 1.
        Reward wall = Block("Wall", RarityTypes.Common, 2);
        Reward chip = Block("Chip_Piercing", RarityTypes.Epic);
        PackReward = Block("Pack", RarityTypes.Legendery);
        // Called after AddReward, so this cost is added on top of the fields AddReward set.
        Set(PackReward, "rewardOverrideCost", 150);

        // Percent values are fractions: 0.25 means a 25% increase in turret damage.
        Reward damage = Percent("Reward_TurretsDamage", RewardTypes.TurretsDamagePercent, 0.25f, RarityTypes.Common);
        Reward speed = Percent("Reward_ShipSpeed", RewardTypes.ShipSpeedUpPercent, 0.2f, RarityTypes.Common);
        Reward hqHealth = Percent("Reward_HQHealth", RewardTypes.HQHealthPercent, 0.5f, RarityTypes.Rare);
        Reward switchCores = Count("Reward_SwitchCores", RewardTypes.SwitchCoresCount, 2, RarityTypes.Rare);
        Reward duplicate = Count("Reward_DuplicateCores", RewardTypes.DuplicateCoresCount, 1, RarityTypes.Epic);
        Reward move = Count("Reward_MoveCores", RewardTypes.MoveCoresCount, 2, RarityTypes.Common);
        Reward walls = Count("Reward_WallCores", RewardTypes.WallCoresCount, 2, RarityTypes.Rare);
        // A reward of type None that appears only in the Utility pack.
        Reward nothing = AddReward(Asset<BasicReward>("Reward_Nothing", "rewardTextID", "Reward_Nothing", "rewardType", RewardTypes.None), RarityTypes.Common);
        // Each cursed reward pairs a buff with a negative debuff. Here fire rate rises by 0.5 and
        // ship speed falls by 0.25. The range curse trades a 0.4 range gain for a 0.2 loss of part
        // health.
        Reward cursedFire = AddReward(Asset<CrusedReward>("Reward_Cursed_FireRate", "buffRewardType", RewardTypes.TurretsRateOfFirePercent, "buffPercent", 0.5f,
            "buffRewardPopUpText", "Reward_TurretsRateOfFire", "debuffRewardType", RewardTypes.ShipSpeedUpPercent, "debuffPercent", -0.25f,
            "debuffRewardPopUpText", "Reward_ShipSpeed"), RarityTypes.Rare);
        Reward cursedRange = AddReward(Asset<CrusedReward>("Reward_Cursed_Range", "buffRewardType", RewardTypes.TurretsRangePercent, "buffPercent", 0.4f,
            "buffRewardPopUpText", "Reward_TurretsRange", "debuffRewardType", RewardTypes.PartsHealthPercent, "debuffPercent", -0.2f,
            "debuffRewardPopUpText", "Reward_PartsHealth"), RarityTypes.Epic);

        // Each level-up targets one core through a one-item coresList. Negative percents lower a
        // value, such as the shield recharge delay at -0.2 and the mines recharge rate at -0.25.
        Reward gatlingUp = AddReward(Asset<TurretLevelUpReward>("Reward_LevelUp_Gatling", "coresList", List<Core>(Cores["Gatling"]), "CoreHealthPercent", 0.2f,
            "DamagePercent", 0.2f, "RateOfFirePercent", 0.2f, "RangePercent", 0.1f), RarityTypes.Rare);
        Reward shieldUp = AddReward(Asset<ShieldLevelUpReward>("Reward_LevelUp_Shield", "coresList", List<Core>(Cores["Shield"]), "CoreHealthPercent", 0.2f,
            "ShieldHealthPercent", 0.3f, "ShieldRechargeRatePercent", 0.2f, "ShieldRechargeDelayPercent", -0.2f, "ShieldRangePercent", 0.1f), RarityTypes.Rare);
        Reward fuelUp = AddReward(Asset<FuelTankLevelUpReward>("Reward_LevelUp_Fuel", "coresList", List<Core>(Cores["Fuel"]), "CoreHealthPercent", 0.2f,
            "TankCapacityPercent", 0.5f), RarityTypes.Common);
        Reward minesUp = AddReward(Asset<MineFieldLevelUpReward>("Reward_LevelUp_Mines", "coresList", List<Core>(Cores["Mines"]), "CoreHealthPercent", 0.2f,
            "maxMinesCountPercent", 0.5f, "minesRechargeRatePercent", -0.25f), RarityTypes.Epic);
        // Also adds 1 attack drone and raises engine power, efficiency and range.
        Reward dronesUp = AddReward(Asset<DroneLevelUpReward>("Reward_LevelUp_Drones", "coresList", List<Core>(Cores["Drones"]), "CoreHealthPercent", 0.2f,
            "dronesList", List(Drones["Attack"]), "addDronesCount", 1, "enginePowerPercent", 0.2f, "efficiencyPercent", 0.2f, "rangePercent", 0.1f), RarityTypes.Epic);
        Reward wallUp = AddReward(Asset<LevelUpReward>("Reward_LevelUp_Wall", "coresList", List<Core>(Cores["Wall"]), "CoreHealthPercent", 0.5f), RarityTypes.Common);
        // These two change the HQ itself, giving it the Cannon core or 2 Attack drones.
        Reward hqCannon = AddReward(Asset<MainCoreTurretReward>("Reward_HQ_Cannon", "core", Cores["Cannon"]), RarityTypes.Legendery);
        Reward hqDrones = AddReward(Asset<MainCoreDroneReward>("Reward_HQ_Drones", "drone", Drones["Attack"], "dronesCount", 2), RarityTypes.Epic);

        // The first pack holds 6 rewards, the second 8, the third 10 and the cursed pack 2. The
        // two numbers are the game and level-up frequencies. Together the packs cover every reward
        // except PackReward.
        RewardPacks.Add(Pack("Pack_Weapons", 2, 2, gatling, cannon, damage, gatlingUp, hqCannon, hqDrones));
        RewardPacks.Add(Pack("Pack_Systems", 1, 1, shield, fuel, mines, drones, shieldUp, fuelUp, minesUp, dronesUp));
        RewardPacks.Add(Pack("Pack_Utility", 1, 2, speed, hqHealth, switchCores, duplicate, move, walls, wall, wallUp, chip, nothing));
        CursedPack = Pack("Pack_Cursed", 1, 1, cursedFire, cursedRange);

        // These 17 start rewards and the 10 rewards in the tree nodes below cover all 27 rewards
        // created, and each reward falls in exactly one of the two groups.
        StartRewards.AddRange(new[] { gatling, cannon, shield, fuel, wall, damage, speed, hqHealth, switchCores, move, walls, nothing, cursedFire, cursedRange, gatlingUp, fuelUp, wallUp });
        // Four tree nodes in order, holding 2, 3, 3 and 2 rewards. The Pack reward is in the last
        // one.
        TreeNodeRewards.Add(List(duplicate, hqCannon));
        TreeNodeRewards.Add(List(mines, minesUp, shieldUp));
        TreeNodeRewards.Add(List(drones, dronesUp, hqDrones));
        TreeNodeRewards.Add(List(chip, PackReward));
        // Each group is a copy of a pack's list. That gives four groups, with the cursed pack
        // last, and later edits to a group do not touch its pack.
        ToggleRewardGroups.AddRange(RewardPacks.Select(p => p.packRewardsList.ToList()));
        ToggleRewardGroups.Add(CursedPack.packRewardsList.ToList());
        // Filters by reference, so the demo gets all rewards except the HQ drones and piercing
        // chip rewards, 25 of 27.
        DemoRewards.AddRange(Rewards.Where(r => r != hqDrones && r != chip));
    }

    /// <summary>
    /// Every reward gets the same placeholder stats and a description and overlay sprite derived
    /// from its asset name. For example, "Reward_ShipSpeed" gets "Reward_ShipSpeed_Desc". Adding to
    /// Rewards keeps creation order.
    /// </summary>
    private Reward AddReward(Reward reward, RarityTypes rarity)
    {
        Set(reward, "rarity", rarity, "rewardDesc", reward.name + "_Desc", "rewardStats", new RewardStats { HullDamage = 2, Range = 2, RateOfFire = 2, PartsCount = 1 },
            "rewardOverlaySprite", new Sprite { name = reward.name + "Overlay" });
        Rewards.Add(reward);
        RewardsByName[reward.name] = reward;
        return reward;
    }

    /// <summary>
    /// Copies the params array into a new list for the pack.
    /// </summary>
    private static RewardPack Pack(string name, int gameFreq, int levelUpFreq, params Reward[] rewards) =>
        Asset<RewardPack>(name, "packGameFreq", gameFreq, "packLevelUpFreq", levelUpFreq, "packRewardsList", rewards.ToList(), "packSprite", new Sprite { name = name });

    /// <summary>
    /// Reads cores and RewardPacks, so it must follow CreateWeapons and CreateRewards.
    /// </summary>
    private void CreateAI()
    {
        Core gun = Cores["AIGun"], aiCannon = Cores["AICannon"];
        // The AI Gun is three times as likely as the Cannon or EMP. The Cannon only becomes
        // possible from 0.3 heat, while the other two are available from 0 heat.
        AICores.Add(new CoreAIHeat { aICore = gun, entryHeatPercent = 0, exitHeatPercent = 1, probablity = 3 });
        AICores.Add(new CoreAIHeat { aICore = aiCannon, entryHeatPercent = 0.3f, exitHeatPercent = 1, probablity = 1 });
        AICores.Add(new CoreAIHeat { aICore = Cores["AIEMP"], entryHeatPercent = 0, exitHeatPercent = 1, probablity = 1 });

        // Ship prefabs pass their health and, for the armed ones, their cores.
        Prefabs.Ship(this, PrefabTypes.AI_Kamikaze_1, AIThreatLevel.Low, 20f);
        Prefabs.Ship(this, PrefabTypes.AI_ProjectileShip_1, AIThreatLevel.Low, 30f, gun);
        Prefabs.Ship(this, PrefabTypes.AI_ProjectileShip_2, AIThreatLevel.Mid, 60f, gun, null);
        // The mini boss drops only the Weapons pack. The mid boss and the boss also drop Systems.
        Prefabs.Boss(this, PrefabTypes.AI_MiniBoss, AIThreatLevel.MiniBoss, RewardPacks[0]);
        Prefabs.Boss(this, PrefabTypes.AI_MidBoss, AIThreatLevel.MidBoss, RewardPacks[0], RewardPacks[1]);
        Prefabs.Boss(this, PrefabTypes.AI_Boss, AIThreatLevel.Boss, RewardPacks[0], RewardPacks[1]);
        // Creates one front part (AI Cannon) and one center part (AI Gun) for each of the three
        // boss tiers, six parts in all.
        foreach (AIThreatLevel threat in new[] { AIThreatLevel.MiniBoss, AIThreatLevel.MidBoss, AIThreatLevel.Boss })
        {
            BossParts.Add(Asset<AIBossPart>("BossPart_" + threat + "_Front", "bossThreatLevel", threat, "aIBossPartType", AIBossPartTypes.Front, "coresList", List(aiCannon)));
            BossParts.Add(Asset<AIBossPart>("BossPart_" + threat + "_Center", "bossThreatLevel", threat, "aIBossPartType", AIBossPartTypes.Center, "coresList", List(gun)));
        }
        // Level 1 units are Low threat and level 2 units are Mid, with increasing health.
        Prefabs.MapUnit<AIStationPartController>(this, PrefabTypes.AI_StationPart_Level1, AIThreatLevel.Low, 1, 50f);
        Prefabs.MapUnit<AIStationPartController>(this, PrefabTypes.AI_StationPart_Level2, AIThreatLevel.Mid, 2, 80f);
        Prefabs.MapUnit<AIGuardUnitController>(this, PrefabTypes.AI_Guard_Level1, AIThreatLevel.Low, 1, 30f);
        Prefabs.MapUnit<AIGuardUnitController>(this, PrefabTypes.AI_Guard_Level2, AIThreatLevel.Mid, 2, 60f);
        // The Low part is twice as likely as the Mid one. Both get their own copy of RewardPacks,
        // without the cursed pack.
        StationParts.Add(Asset<AIStationPart>("StationPart_Low", "aIThreatLevel", AIThreatLevel.Low, "partProbabilty", 2, "prefabType", PrefabTypes.AI_StationPart_Level1,
            "coresList", List(gun), "packRarityType", RarityTypes.Common, "rewardPacksList", RewardPacks.ToList()));
        StationParts.Add(Asset<AIStationPart>("StationPart_Mid", "aIThreatLevel", AIThreatLevel.Mid, "partProbabilty", 1, "prefabType", PrefabTypes.AI_StationPart_Level2,
            "coresList", List(gun, aiCannon), "packRarityType", RarityTypes.Rare, "rewardPacksList", RewardPacks.ToList()));
        GuardUnits.Add(Asset<AIGuardUnit>("Guard_Low", "prefabType", PrefabTypes.AI_Guard_Level1, "aIThreatLevel", AIThreatLevel.Low, "coresList", List(gun), "unitProbabilty", 2));
        // No unitProbabilty is passed here, unlike Guard_Low's 2.
        GuardUnits.Add(Asset<AIGuardUnit>("Guard_Mid", "prefabType", PrefabTypes.AI_Guard_Level2, "aIThreatLevel", AIThreatLevel.Mid, "coresList", List(gun, aiCannon)));
        // Stored for CreateMissions' patrol lists, so this has to come before that call.
        Patrol = Prefabs.Patrol(this, gun);
        Prefabs.CreateMapEvents(this);
        Prefabs.StationPart(this, PrefabTypes.AI_MissionStationPart_Level1, AIThreatLevel.Low, 1);
        Prefabs.StationPart(this, PrefabTypes.AI_MissionStationPart_Level2, AIThreatLevel.Mid, 2);
        Prefabs.StationSpawner(this);
    }

    private void CreateMissions()
    {
        // Every heat entry built here stays active up to a heat of 1.
        SwarmingAIHeat Swarm(PrefabTypes type, float entry, int probability) =>
            new SwarmingAIHeat { AIPrefab = type, entryHeatPercent = entry, exitHeatPercent = 1, probablity = probability };
        // Gives every configuration the same swarm, patrol, spawner, map-event and wave defaults.
        // The optional pairs go to Set afterwards, and each result is appended to
        // AIConfigurations.
        MissionAIConfiguration Config(string name, params object[] fields)
        {
            MissionAIConfiguration config = Asset<MissionAIConfiguration>("AIConfig_" + name, "MinSwarmingUnits", 2, "MaxSwarmingUnits", 6,
                "MinPatrolUnits", 1, "MaxPatrolUnits", 2,
                "aIPatrolsList", List(new PatrolAIHeat { AIPrefab = Patrol, entryHeatPercent = 0, exitHeatPercent = 1, probablity = 1 }),
                "HeatSpawnersList", List(new SpawnType { SpawnObjectsList = List(PrefabTypes.AI_Kamikaze_1), maxSpawnCount = 2, timeBetweenSpawns = 6, selectHeatPercent = 0 },
                    new SpawnType { SpawnObjectsList = List(PrefabTypes.AI_Kamikaze_1, PrefabTypes.AI_ProjectileShip_1), maxSpawnCount = 3, timeBetweenSpawns = 4, selectHeatPercent = 0.5f }),
                "mapEventsList", List(PrefabTypes.MapEvents_Station, PrefabTypes.MapEvents_AsteroidField, PrefabTypes.MapEvents_ContainerField,
                    PrefabTypes.MapEvents_Spawner_Station, PrefabTypes.MapEvents_Empty),
                "aISwarmingList", List(Swarm(PrefabTypes.AI_Kamikaze_1, 0, 2), Swarm(PrefabTypes.AI_ProjectileShip_1, 0, 2), Swarm(PrefabTypes.AI_ProjectileShip_2, 0.4f, 1)),
                "aIWaveSwarmList", List(Swarm(PrefabTypes.AI_ProjectileShip_1, 0, 2), Swarm(PrefabTypes.AI_Kamikaze_1, 0, 1)),
                "MinWaveCount", 3, "MaxWaveCount", 6, "distanceBetweenNodes", NodeDistance);
            AIConfigurations.Add(Set(config, fields));
            return config;
        }

        MissionAIConfiguration survival = Config("Survival");
        // Station and Convoy differ from the defaults only in one targeting flag each. Both
        // station missions share the Station config, and Bounty and Guardian share Convoy.
        MissionAIConfiguration station = Config("Station", "IsAISwarmSpawnerPlayerTargeting", false);
        MissionAIConfiguration convoy = Config("Convoy", "IsAIWaveSpawnerPlayerTargeting", false);
        MissionAIConfiguration endless = Config("Endless");

        // The level array yields four parts, named MissionStationPart_0 to MissionStationPart_3.
        // Level 1 maps to Low threat, the level 1 prefab and the AI Gun; level 2 maps to Mid
        // threat, the level 2 prefab and both AI Gun and AI Cannon.
        List<AIStationPart> missionParts = new[] { 1, 2, 1, 2 }.Select((level, i) => Asset<AIStationPart>("MissionStationPart_" + i,
            "aIThreatLevel", level == 1 ? AIThreatLevel.Low : AIThreatLevel.Mid, "prefabType", level == 1 ? PrefabTypes.AI_MissionStationPart_Level1 : PrefabTypes.AI_MissionStationPart_Level2,
            "coresList", level == 1 ? List(Cores["AIGun"]) : List(Cores["AIGun"], Cores["AICannon"]), "packRarityType", RarityTypes.Rare, "rewardPacksList", RewardPacks.ToList())).ToList();
        MissionStationParts.AddRange(missionParts);

        ModePrefabs["Survival"] = Prefabs.SurvivalMode();
        // Both station modes receive the same four parts; only the bool differs.
        ModePrefabs["StationDestroy"] = Prefabs.StationMode(this, false, missionParts);
        ModePrefabs["StationProtect"] = Prefabs.StationMode(this, true, missionParts);
        ModePrefabs["Bounty"] = Prefabs.TraderMode(this, false);
        ModePrefabs["Guardian"] = Prefabs.TraderMode(this, true);
        ModePrefabs["Endless"] = Prefabs.EndlessMode();

        // Costs are 0, 50, 150, 150, 150 and 200 in list order. Base minutes vary by mission, and
        // Endless has the longest at 15.
        Missions.Add(MakeMission("Mission_Survival", 0, ModePrefabs["Survival"], survival, 5f, "isTimeEndCondition", true));
        Missions.Add(MakeMission("Mission_StationDestroy", 50, ModePrefabs["StationDestroy"], station, 6f, "isOffsetPlayer", true, "playerYOffset", -25f,
            "isTimeEndCondition", true));
        Missions.Add(MakeMission("Mission_StationProtect", 150, ModePrefabs["StationProtect"], station, 4f, "isOffsetPlayer", true, "playerYOffset", -10f,
            "isTimeEndCondition", true, "isPlayerWinWhenTimerIsOver", true));
        Missions.Add(MakeMission("Mission_Bounty", 150, ModePrefabs["Bounty"], convoy, 5f, "isTimeEndCondition", true));
        Missions.Add(MakeMission("Mission_Guardian", 150, ModePrefabs["Guardian"], convoy, 6f, "hasDistanceCounter", true, "isTimeEndCondition", true));
        // Endless turns off the countdown and boss bars that MakeMission sets by default, and
        // cannot be completed.
        Missions.Add(MakeMission("Mission_Endless", 200, ModePrefabs["Endless"], endless, 15f, "isEndless", true, "isTimerCountingDown", false,
            "hasBossBars", false, "CanBeCompleted", false));
        // The first two missions added, Survival and StationDestroy.
        DemoMissions.AddRange(Missions.Take(2));
    }

    private Mission MakeMission(string name, int cost, GameObject modePrefab, MissionAIConfiguration ai, float minutes, params object[] fields)
    {
        // Three objectives share the mode prefab and AI config. Each adds the difficulty's integer
        // value to the base minutes. Only Hard gets an achievement ID, made from the upper-cased
        // name, such as ACH_MISSION_SURVIVAL for "Mission_Survival".
        List<MissionObjective> objectives = new[] { DifficultyTypes.Easy, DifficultyTypes.Normal, DifficultyTypes.Hard }.Select(d => new MissionObjective
        {
            missionDiffeculty = d, objectivePrefab = modePrefab, objectiveAIConfiguration = ai, objectiveTime = minutes + (int)d,
            objectiveACHID = d == DifficultyTypes.Hard ? "ACH_" + name.ToUpperInvariant() : "", objectiveSprite = new Sprite { name = name + d },
        }).ToList();
        // Timer, countdown and boss bars are enabled here, and the fields passed to Set afterwards
        // switch them off for Endless.
        Mission mission = Asset<Mission>(name, "MissionLeaderBoardName", name, "MissionNameTextID", name, "MissionDescTextID", name + "_Desc",
            "MissionCost", cost, "MissionsObjectiveList", objectives, "hasTimer", true, "isTimerCountingDown", true, "hasBossBars", true,
            "MissionArrowColor", Color.red, "MissionArrowIcon", new Sprite { name = name + "Arrow" });
        return Set(mission, fields);
    }

    private static InputKeyCode Key(string id, InputTypes type, KeyCode key) => new InputKeyCode { inputKeyCodeID = id, inputType = type, keyCode = key };
    /// <summary>
    /// The score threshold sits next to the meta points the letter awards.
    /// </summary>
    private static LetterRating Letter(string title, int score, int meta) => new LetterRating { title = title, scoreValue = score, metaPoints = meta };
    private static RatingType Rating(string title, RatingTypes type, int value) => new RatingType { title = title, ratingType = type, ratingValue = value };
}
