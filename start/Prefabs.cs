/*
 * Builds the game's prefabs in code rather than from saved assets. Each object starts from New,
 * gets its components and children, and has its serialized fields set by name through SceneKit's
 * Add and Set. Fill then gives every field still null a blank value. Register runs Fill and
 * records the object by its PrefabTypes value in the GameData passed in. CreatePool and
 * CreateMapEvents, and the unit builders, register their objects. Turret, ChipObject,
 * MinesSection, Patrol and the mission mode builders only fill and return theirs. Many unit
 * builders read data.ClosestRadar, and the station spawner and traders copy data.RewardPacks, so
 * those must be set before the builders run.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The prefabs: what MasterPool hands out (registered by PrefabTypes), the turret objects that cores
/// spawn, the AI unit prefabs and the mission mode prefabs. Each carries the components and children its
/// scripts look up; art is a blank sprite.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// The root comes from Host.CreatePrefab. The layer set here is the one Child copies to every
    /// object later made under it.
    /// </summary>
    public static GameObject New(string name, int layer = 0)
    {
        GameObject go = Host.CreatePrefab(name);
        go.layer = layer;
        return go;
    }

    /// <summary>
    /// Built through SceneKit.Obj with a parent, so the child is active and keeps local
    /// coordinates. It takes the parent's layer, and callers that need another layer reassign it
    /// afterwards. z is always 0.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent.transform);
        go.layer = parent.layer;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Gives the object a blank sprite named after the object itself, so each prefab's art can be
    /// told apart by name.
    /// </summary>
    public static SpriteRenderer Art(GameObject go) => Sprite(go, go.name);

    public static SpriteRenderer Sprite(GameObject go, string sprite)
    {
        // Reuses a SpriteRenderer already on the object, so calling Art or Sprite twice adds no
        // second renderer. The sprite is replaced each time with a new one that carries only a
        // name.
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = sprite };
        return renderer;
    }

    public static Rigidbody2D Body(GameObject go)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        // Kinematic, so these bodies move only where scripts move them, not under forces or
        // gravity.
        body.bodyType = RigidbodyType2D.Kinematic;
        return body;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>Health, body and collider for anything that takes damage (DestructibleObject's required components).</summary>
    public static void Destructible(GameObject go, float radius, bool trigger = false)
    {
        // Health, body and collider go on before DestructibleObject, so they already exist when it
        // is attached. A sprite and the pulse effect follow.
        go.AddComponent<DestructibleObjectHealth>();
        Body(go);
        Circle(go, radius, trigger);
        go.AddComponent<DestructibleObject>();
        Art(go);
        go.AddComponent<SpritePulseEffector>();
    }

    public static GameObject Register(GameData data, PrefabTypes type, GameObject go)
    {
        // Fill runs here, after the caller has added every component and child, because it reaches
        // only the behaviours present at that moment. The object is then listed and indexed by
        // type, and returned so the call can be chained.
        Fill(go);
        data.PoolPrefabs.Add(new PoolPrefab { prefabType = type, prefab = go });
        data.PrefabsByType[type] = go;
        return go;
    }

    // ---- turret objects (spawned by cores under their CoreController) ----

    public static GameObject Turret<T>(string name) where T : TurretController
    {
        GameObject go = New(name);
        Art(go);
        go.AddComponent<T>();
        // The type test is exact, so only DroneTurretController gets drone spawn points; other
        // turrets carry just a sprite and their controller.
        if (typeof(T) == typeof(DroneTurretController))
        {
            // Two child points sit 0.3 either side of the centre. They are turned into a
            // List<Transform> before being assigned.
            Set(go.GetComponent<T>(), "dronesSpawnPointsList", new[] { Child(go, "DronePoint1", -0.3f), Child(go, "DronePoint2", 0.3f) }.Select(x => x.transform).ToList());
        }
        // Turrets are not registered, so this Fill is the only blanking they get.
        Fill(go);
        return go;
    }

    /// <summary>
    /// Plain adds no behaviour, so there is nothing for Fill to reach until Register runs.
    /// </summary>
    public static GameObject Plain(string name)
    {
        GameObject go = New(name);
        Art(go);
        return go;
    }

    public static GameObject ChipObject(string name)
    {
        GameObject go = New(name);
        Art(go);
        go.AddComponent<ChipController>();
        Fill(go);
        return go;
    }

    public static GameObject MinesSection()
    {
        // The section has no sprite, only its manager, which Fill then completes.
        GameObject go = New("MinesSection");
        go.AddComponent<MinesSectionManager>();
        Fill(go);
        return go;
    }

    // ---- MasterPool: the player's ship, systems and pickables ----

    public static void CreatePool(GameData data)
    {
        // The ship part alone uses a 1 × 1 box collider rather than a circle. It also builds its
        // destructible components by hand so that a SortingGroup and CoreController sit beside
        // them.
        GameObject part = New("Object_ShipPart", GameData.PlayerLayer);
        Art(part);
        part.AddComponent<SortingGroup>();
        part.AddComponent<DestructibleObjectHealth>();
        Body(part);
        part.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        part.AddComponent<DestructibleObject>();
        part.AddComponent<SpritePulseEffector>();
        part.AddComponent<CoreController>();
        Register(data, PrefabTypes.Object_ShipPart, part);

        Register(data, PrefabTypes.Object_BuildingHologram, Plain("Object_BuildingHologram"));

        GameObject radar = New("ShipSystem_Radar");
        // Circle returns the new 10-unit trigger collider, so the same component is both added and
        // assigned to radarCollider.
        Add<RadarSystem>(radar, "radarCollider", Circle(radar, 10f, true), "radarConfiguration", data.ClosestRadar);
        Register(data, PrefabTypes.ShipSystem_Radar, radar);

        GameObject shield = New("ShipSystem_Shield", GameData.PlayerLayer);
        // Tag and player layer are set before Destructible, whose solid 0.5 collider then belongs
        // to the shield layer.
        shield.tag = GameData.ShieldTag;
        Destructible(shield, 0.5f);
        shield.AddComponent<ShieldController>();
        Register(data, PrefabTypes.ShipSystem_Shield, shield);

        // Range markers are sprite-only objects named after their enum value.
        foreach (PrefabTypes range in new[] { PrefabTypes.Range_Turret, PrefabTypes.Range_Shield, PrefabTypes.Range_Chip, PrefabTypes.Range_MinesField })
        {
            Register(data, range, Plain(range.ToString()));
        }

        // All three projectiles share one builder and differ only in the controller type.
        Register(data, PrefabTypes.Projectile_Basic, Projectile<BasicProjectileController>("Projectile_Basic"));
        Register(data, PrefabTypes.Projectile_Area, Projectile<AreaBasicProjectileController>("Projectile_Area"));
        Register(data, PrefabTypes.Projectile_EMP, Projectile<EMPBasicProjectileController>("Projectile_EMP"));

        // The mine has a trigger collider but no health components, so it is not a
        // DestructibleObject.
        GameObject mine = New("Object_Mine");
        Art(mine);
        Body(mine);
        Circle(mine, 0.5f, true);
        mine.AddComponent<MineController>();
        Register(data, PrefabTypes.Object_Mine, mine);

        foreach (PrefabTypes decoration in new[] { PrefabTypes.Decoration_4Sides, PrefabTypes.Decoration_3Sides, PrefabTypes.Decoration_2Sides, PrefabTypes.Decoration_Antenna })
        {
            Register(data, decoration, Plain(decoration.ToString()));
        }
        GameObject engine = Plain("Decoration_Engine");
        // The particle system lives on its own child. AddComponent returns it directly for the
        // engineParticle field.
        Add<Engine>(engine, "engineParticle", Child(engine, "EngineParticle").AddComponent<ParticleSystem>());
        Register(data, PrefabTypes.Decoration_Engine, engine);

        Register(data, PrefabTypes.Drone_Scrapper, Drone<ScraperDroneController>("Drone_Scrapper"));
        Register(data, PrefabTypes.Drone_Attack, Drone<ProjectileDroneController>("Drone_Attack"));
        GameObject engineer = Drone<EngineerDroneController>("Drone_Engineer");
        // The LineRenderer sits on a Sparks child. The spark positions start as the two points
        // (0,0) and (1,1).
        Set(engineer.GetComponent<EngineerDroneController>(), "SparksParticles", Child(engineer, "Sparks").AddComponent<LineRenderer>(),
            "SparksPositionsList", List(Vector2.zero, Vector2.one));
        Register(data, PrefabTypes.Drone_Engineer, engineer);

        Register(data, PrefabTypes.Object_Scrap, Plain("Object_Scrap"));
        Register(data, PrefabTypes.MapIcon, Plain("MapIcon"));

        GameObject fleet = New("AIFleetManager");
        // Both fields receive child GameObjects. SceneKit's conversion hands over the GameObject
        // or its component, whichever the field's type needs.
        Add<AIFleetManager>(fleet, "fleetPossHolder", Child(fleet, "FleetPossHolder"), "fleetCenter", Child(fleet, "FleetCenter"));
        Register(data, PrefabTypes.AIFleetManager, fleet);

        GameObject pack = New("Object_RewardPack");
        // Four child sprite renderers, two for the pack itself and two for its map icon, each
        // named after its field.
        Add<RewardPackObjectController>(pack, "packColor", Art(Child(pack, "PackColor")), "packIcon", Art(Child(pack, "PackIcon")),
            "packColorMapIcon", Art(Child(pack, "PackColorMapIcon")), "packIconMapIcon", Art(Child(pack, "PackIconMapIcon")));
        Register(data, PrefabTypes.Object_RewardPack, pack);

        GameObject uiPack = New("UI_RewardPack");
        // Adding a RectTransform to a fresh object replaces its Transform, which the UI layout
        // code needs on the pack and both children.
        uiPack.AddComponent<RectTransform>();
        GameObject uiIcon = Child(uiPack, "PackIcon");
        uiIcon.AddComponent<RectTransform>();
        GameObject uiColor = Child(uiPack, "PackColor");
        uiColor.AddComponent<RectTransform>();
        // The Image components are created inline on the children and assigned to the controller
        // in the same call.
        Add<RewardPackUIController>(uiPack, "packColor", uiColor.AddComponent<Image>(), "packIcon", uiIcon.AddComponent<Image>());
        Register(data, PrefabTypes.UI_RewardPack, uiPack);

        GameObject layoutPos = New("UI_RewardPackLayoutPos");
        layoutPos.AddComponent<RectTransform>();
        Register(data, PrefabTypes.UI_RewardPackLayoutPos, layoutPos);

        GameObject scrapPack = Plain("Object_ScrapPack");
        scrapPack.AddComponent<RewardScrapPackController>();
        // This is a sprite object plus controller, with no collider or body added here.
        Register(data, PrefabTypes.Object_ScrapPack, scrapPack);

        foreach (PrefabTypes particle in new[] { PrefabTypes.Particle_AreaEffect, PrefabTypes.Particle_CoreBuilt, PrefabTypes.Particle_EMPShock,
            PrefabTypes.Particle_Explosion, PrefabTypes.Particle_PickableCollected, PrefabTypes.Particle_ProjectileImpact_1, PrefabTypes.Particle_ProjectileImpact_2,
            PrefabTypes.Particle_ProjectileShieldImpact_1, PrefabTypes.Particle_ProjectileShieldImpact_2, PrefabTypes.Particle_Warp })
        {
            GameObject go = New(particle.ToString());
            go.AddComponent<ParticleSystem>();
            // Each effect is told its own type and how long it lives: 3 s for the EMP shock, 1 s
            // for every other particle.
            Add<DeActivateAfterTime>(go, "prefabType", particle, "duration", particle == PrefabTypes.Particle_EMPShock ? 3f : 1f);
            Register(data, particle, go);
        }

        GameObject popUp = New("UI_PopUpText");
        popUp.AddComponent<RectTransform>();
        // Text and its controller sit on one UI object with a RectTransform, with no children.
        popUp.AddComponent<TextMeshProUGUI>();
        popUp.AddComponent<PopUpTextController>();
        Register(data, PrefabTypes.UI_PopUpText, popUp);

        Register(data, PrefabTypes.AI_Part_Disabled, Plain("AI_Part_Disabled"));
    }

    /// <summary>
    /// Projectiles are neither filled nor registered here; the caller passes the result to
    /// Register.
    /// </summary>
    private static GameObject Projectile<T>(string name) where T : ProjectileController
    {
        GameObject go = New(name);
        Art(go);
        Body(go);
        Circle(go, 0.15f, true);
        go.AddComponent<T>();
        return go;
    }

    private static GameObject Drone<T>(string name) where T : DroneController
    {
        GameObject go = New(name);
        Art(go);
        go.AddComponent<T>();
        return go;
    }

    // ---- AI units ----

    /// <summary>A swarming ship; guns are AICoreController children built from the given cores (null: drawn from AIDataStore's heat list).</summary>
    public static GameObject Ship(GameData data, PrefabTypes type, AIThreatLevel threat, float health, params Core[] cores)
    {
        // Built on the enemy layer. With no cores the collider becomes a trigger, as the kamikaze
        // variant needs.
        GameObject go = New(type.ToString(), GameData.EnemyLayer);
        Destructible(go, 0.5f, cores.Length == 0);
        // The same ClosestRadar asset fills both radarConfiguration and rct.
        Add<AISwarmingUnit>(go, "maxHealth", health, "aIThreatLevel", threat, "aIFaction", AIFaction.Red, "scrapsCount", 2,
            "explosionSize", 1f, "formationSize", 1f, "radarConfiguration", data.ClosestRadar, "rct", data.ClosestRadar);
        Add<AISwarmingUnitMovement>(go, "enginePower", 3f, "maxEnginePower", 6f);
        go.AddComponent<AIMapIconController>();
        // Cores are children spaced 0.2 apart along x. For example, Ship(..., null, gun) gives
        // Core0 at x 0 drawing from the data store, and Core1 at x 0.2 holding gun.
        for (int i = 0; i < cores.Length; i++)
        {
            Add<AICoreController>(Child(go, "Core" + i, 0.2f * i), "core", cores[i], "GetCoreFromDataStore", cores[i] == null);
        }
        // A ship with no cores gets a KamikazeTrigger instead: area 1.5, Damage(15, 15).
        if (cores.Length == 0)
        {
            Add<KamikazeTrigger>(go, "explosionArea", 1.5f, "explosionDamage", new Damage(15, 15));
        }
        return Register(data, type, go);
    }

    /// <summary>A boss: AIBossUnit with a Front and a Center part, each with one core (AIBossPart data by threat level).</summary>
    public static GameObject Boss(GameData data, PrefabTypes type, AIThreatLevel threat, params RewardPack[] packs)
    {
        // The boss root has no health or collider of its own; only its two parts are destructible.
        GameObject go = New(type.ToString(), GameData.EnemyLayer);
        Art(go);
        go.AddComponent<SortingGroup>();
        Add<AIBossUnit>(go, "maxHealth", 300f, "aIThreatLevel", threat, "aIFaction", AIFaction.Red, "scrapsCount", 10, "explosionSize", 3f,
            "formationSize", 3f, "radarConfiguration", data.ClosestRadar, "isDisableIfFar", false, "rewardPacksList", packs.ToList(),
            "bossRating", GameData.BossRating, "bossActionRadiuos", 20f, "UseActionDistance", true, "mapIconArrow", Child(go, "MapIconArrow"), "mapIconSpriteRenderer", Art(Child(go, "MapIcon")));
        Add<AIBossUnitMovement>(go, "enginePower", 2f, "maxEnginePower", 5f, "speedAfterTimerModifier", 1.5f);
        go.AddComponent<AIBossBoostSystem>();
        // TweenScaleDisable starts disabled, and its settings are written afterwards through Set.
        go.AddComponent<TweenScaleDisable>().enabled = false;
        Set(go.GetComponent<TweenScaleDisable>(), "destroyAfterDuration", true, "duration", 1f);
        // Front is placed 1 unit above the Center part, which sits at the root's origin.
        foreach ((AIBossPartTypes part, float y) in new[] { (AIBossPartTypes.Front, 1f), (AIBossPartTypes.Center, 0f) })
        {
            GameObject partGo = Child(go, part + "Part", 0, y);
            partGo.AddComponent<SortingGroup>();
            Destructible(partGo, 0.6f);
            Add<AIBossPartController>(partGo, "aIBossPartType", part, "maxHealth", 100f, "aIThreatLevel", threat, "aIFaction", AIFaction.Red,
                "scrapsCount", 3, "rct", data.ClosestRadar);
            // The collider and body that Destructible just added are handed to the part
            // controller.
            Set(partGo.GetComponent<AIBossPartController>(), "partCollider", partGo.GetComponent<Collider2D>(), "rb", partGo.GetComponent<Rigidbody2D>());
            // The part's core is a bare AICoreController, with no core field set here.
            Child(partGo, "Core").AddComponent<AICoreController>();
        }
        return Register(data, type, go);
    }

    /// <summary>Mission station part: a pivot whose child is the part, rotated around the station by AIMissionStation.</summary>
    public static GameObject StationPart(GameData data, PrefabTypes type, AIThreatLevel threat, int cores)
    {
        // The root is a pivot at the origin and the part sits 3 units above it. Turning the root
        // swings the part around a circle of radius 3.
        GameObject go = New(type.ToString(), GameData.EnemyLayer);
        GameObject part = Child(go, "Part", 0, 3f);
        Destructible(part, 0.6f);
        Add<AIStationPartController>(part, "maxHealth", 60f, "aIThreatLevel", threat, "aIFaction", AIFaction.Red, "scrapsCount", 3,
            "mapIconSpriteRenderer", Art(Child(part, "MapIcon")), "rct", data.ClosestRadar);
        // Core children are spaced 0.2 apart along x, as in Ship.
        for (int i = 0; i < cores; i++)
        {
            Child(part, "Core" + i, 0.2f * i).AddComponent<AICoreController>();
        }
        return Register(data, type, go);
    }

    /// <summary>A spawner on a station rim: its first child is the unit (AIStationMissionManager.SpawnSpawner).</summary>
    public static GameObject StationSpawner(GameData data)
    {
        GameObject go = New("AI_Station_Spawner", GameData.EnemyLayer);
        // The unit is the pivot's only child, 5 units out, and carries all of the health and
        // collider components.
        GameObject unit = Child(go, "Spawner", 0, 5f);
        Destructible(unit, 0.6f);
        Add<AIUnitController>(unit, "maxHealth", 40f, "aIThreatLevel", AIThreatLevel.Low, "aIFaction", AIFaction.Red, "scrapsCount", 3, "rct", data.ClosestRadar);
        return Register(data, PrefabTypes.AI_Station_Spawner, go);
    }

    /// <summary>A map-event station part or guard: the controller sits on the root, cores are AICoreController children.</summary>
    public static GameObject MapUnit<T>(GameData data, PrefabTypes type, AIThreatLevel threat, int cores, float health) where T : AIUnitController
    {
        GameObject go = New(type.ToString(), GameData.EnemyLayer);
        Destructible(go, 0.6f);
        // The type tests are exact. Only AIGuardUnitController gets a map icon controller, and
        // only AIStationPartController gets a MapIcon child.
        if (typeof(T) == typeof(AIGuardUnitController)) go.AddComponent<AIMapIconController>();
        Add<T>(go, "maxHealth", health, "aIThreatLevel", threat, "aIFaction", AIFaction.Red, "scrapsCount", 3, "rct", data.ClosestRadar);
        // Added after Add<T>, because the controller must exist before its field can be set.
        if (typeof(T) == typeof(AIStationPartController)) Set(go.GetComponent<T>(), "mapIconSpriteRenderer", Art(Child(go, "MapIcon")));
        for (int i = 0; i < cores; i++)
        {
            Child(go, "Core" + i, 0.2f * i).AddComponent<AICoreController>();
        }
        return Register(data, type, go);
    }

    /// <summary>A patrol (AIPatrolSpawner instantiates it): a manager, a roaming leader point and two gun ships.</summary>
    public static GameObject Patrol(GameData data, Core gun)
    {
        // The patrol is filled but not registered.
        GameObject go = New("AI_Patrol", GameData.EnemyLayer);
        Add<AIPatrolManager>(go, "squadDetectionRange", 10f, "arrowObject", Art(Child(go, "Arrow")).gameObject, "ChaseDuration", 3f);
        Add<AIPatrolMovement>(Child(go, "Leader"), "maxMovingSpeed", 2f, "waitingTime", 2f);
        for (int i = 0; i < 2; i++)
        {
            // The two units sit at x −0.75 and 0.75, since i × 1.5 − 0.75 gives those for i = 0
            // and 1.
            GameObject unit = Child(go, "Unit" + i, i * 1.5f - 0.75f);
            Destructible(unit, 0.5f);
            Add<AIPatrolUnit>(unit, "maxHealth", 30f, "aIThreatLevel", AIThreatLevel.Low, "aIFaction", AIFaction.Red, "scrapsCount", 2, "rct", data.ClosestRadar);
            Add<AIPatrolUnitMovement>(unit, "enginePower", 3f, "maxEnginePower", 5f);
            unit.AddComponent<AIMapIconController>();
            // Every unit gets the same gun core.
            Add<AICoreController>(Child(unit, "Core"), "core", gun);
        }
        Fill(go);
        return go;
    }

    // ---- map events (MapNodesManager; each root is a trigger on the map-node layer that the player's node trigger leaves) ----

    private static GameObject MapEvent(GameData data, PrefabTypes type)
    {
        // Each map event's root is a trigger circle on the map-node layer, with a radius of half
        // NodeDistance. It is neither filled nor registered here.
        GameObject go = New(type.ToString(), GameData.MapNodeLayer);
        Circle(go, GameData.NodeDistance * 0.5f, true);
        return go;
    }

    private static GameObject Guards(GameData data, GameObject parent, int points)
    {
        GameObject guards = Child(parent, "Guards");
        // Child copied the map-node layer from its parent, so the guards are moved to the enemy
        // layer afterwards.
        guards.layer = GameData.EnemyLayer;
        guards.AddComponent<AutoRotator>();
        // The points are spread evenly on a ring of radius 6. For example, 3 points lie at 0°,
        // 120° and 240°, and 0 points gives an empty list.
        Add<AIGuardsSpawner>(guards, "AIGuardSpawnPointsList", Enumerable.Range(0, points).Select(i => Ring(guards, "GuardPoint" + i, 6f, i * 360f / points)).ToList(),
            "radarRange", 10f, "rct", data.ClosestRadar);
        return guards;
    }

    private static Transform Ring(GameObject parent, string name, float radius, float angle)
    {
        // Example: radius 6 at 90° gives a child at about (0, 6), since cos is about 0 and sin is
        // 1.
        float radians = angle * Mathf.Deg2Rad;
        return Child(parent, name, Mathf.Cos(radians) * radius, Mathf.Sin(radians) * radius).transform;
    }

    private static GameObject MapObject<T>(GameData data, PrefabTypes type, float health, int scraps, params object[] fields) where T : MapObject
    {
        GameObject go = New(type.ToString(), GameData.EnemyLayer);
        // The collider grows with health: 20 gives 0.7, 40 gives 0.9, 80 gives 1.3.
        Destructible(go, 0.5f + health / 100f);
        go.AddComponent<AutoRotator>();
        // The scraps count fills both totalScraps and totalScrapsOnDestroy. Each map object gets
        // two blank scrap sprites.
        Add<T>(go, "objectHealth", health, "totalScraps", scraps, "totalScrapsOnDestroy", scraps, "explosionSize", 1,
            "scrapsList", Enumerable.Range(0, 2).Select(i => new Sprite { name = "MapScrap" + i }).ToList());
        // Extra name/value pairs from the caller are applied after the shared ones, so they can
        // also override them.
        Set(go.GetComponent<T>(), fields);
        return Register(data, type, go);
    }

    public static void CreateMapEvents(GameData data)
    {
        // Register returns the object it stored, so EmptyMapNode is added to the registered prefab
        // itself.
        Register(data, PrefabTypes.MapEvents_Empty, MapEvent(data, PrefabTypes.MapEvents_Empty)).AddComponent<EmptyMapNode>();

        GameObject station = MapEvent(data, PrefabTypes.MapEvents_Station);
        station.AddComponent<AIMapIconController>();
        GameObject core = Child(station, "Station");
        // The station body leaves the map-node layer it inherited, so it joins the enemy layer
        // like the guards.
        core.layer = GameData.EnemyLayer;
        Art(core);
        core.AddComponent<AutoRotator>();
        // Four part points at radius 2.5, 90° apart: 0°, 90°, 180° and 270°.
        Add<AIStation>(core, "aIStationPartSpawnPointsList", Enumerable.Range(0, 4).Select(i => Ring(core, "PartPoint" + i, 2.5f, i * 90f)).ToList(),
            "radarRange", 10f, "rct", data.ClosestRadar);
        Guards(data, station, 3);
        station.AddComponent<StationEventController>();
        Register(data, PrefabTypes.MapEvents_Station, station);

        GameObject asteroids = MapEvent(data, PrefabTypes.MapEvents_AsteroidField);
        Add<AsteroidField>(asteroids, "maxFieldCount", 6, "minFieldCount", 3, "maxFieldArea", 8, "minFieldArea", 4, "destroyedMapIcon", Art(Child(asteroids, "DestroyedIcon")).gameObject);
        Register(data, PrefabTypes.MapEvents_AsteroidField, asteroids);
        // The three asteroid sizes scale health, scraps and debris together. Their collider radii
        // come to 0.7, 0.9 and 1.3.
        MapObject<Asteroid>(data, PrefabTypes.Object_Asteroid_Small, 20f, 1, "totalDebris", 1);
        MapObject<Asteroid>(data, PrefabTypes.Object_Asteroid_Mid, 40f, 2, "totalDebris", 2);
        MapObject<Asteroid>(data, PrefabTypes.Object_Asteroid_Big, 80f, 4, "totalDebris", 3);
        GameObject debris = Plain("Object_Asteroid_Debri");
        // Debris removes itself after 3 s, longer than the particle effects.
        Add<DeActivateAfterTime>(debris, "prefabType", PrefabTypes.Object_Asteroid_Debri, "duration", 3f);
        Register(data, PrefabTypes.Object_Asteroid_Debri, debris);

        GameObject containers = MapEvent(data, PrefabTypes.MapEvents_ContainerField);
        Guards(data, containers, 2);
        Add<ContainerField>(containers, "maxFieldCount", 4, "minFieldCount", 2, "maxFieldArea", 6, "minFieldArea", 3, "destroyedMapIcon", Art(Child(containers, "DestroyedIcon")).gameObject,
            "containersPrefabTypes", List(PrefabTypes.Object_Container_Common, PrefabTypes.Object_Container_Rare));
        Register(data, PrefabTypes.MapEvents_ContainerField, containers);
        // Each container type is paired with its rarity, using the enum member names as they are
        // declared.
        foreach ((PrefabTypes type, RarityTypes rarity) in new[] { (PrefabTypes.Object_Container_Common, RarityTypes.Common), (PrefabTypes.Object_Container_Rare, RarityTypes.Rare),
            (PrefabTypes.Object_Container_Epic, RarityTypes.Epic), (PrefabTypes.Object_Container_Legendary, RarityTypes.Legendery) })
        {
            MapObject<ContainerObject>(data, type, 40f, 3, "containerRarity", rarity);
        }

        GameObject spawnerEvent = MapEvent(data, PrefabTypes.MapEvents_Spawner_Station);
        // Guards returns the guard GameObject, and its AIGuardsSpawner is handed to the event
        // controller.
        Add<SpawnerStationEventController>(spawnerEvent, "MapIcon", Art(Child(spawnerEvent, "MapIcon")), "aIGuardsSpawner", Guards(data, spawnerEvent, 2).GetComponent<AIGuardsSpawner>());
        Register(data, PrefabTypes.MapEvents_Spawner_Station, spawnerEvent);
        // The spawner station is a separate registered prefab. It is not a map event, so it is
        // built with New on the enemy layer rather than with MapEvent.
        GameObject spawner = New("SpawnerStation", GameData.EnemyLayer);
        Destructible(spawner, 1f);
        // Spawns only AI_Kamikaze_1, with 30 as disToSpawn, 5 s between spawns and at most 3
        // spawns.
        Add<AISpawner>(spawner, "disToSpawn", 30f, "timeBetweenSpawnes", 5f, "maxSpawnes", 3, "prefabsTypeList", List(PrefabTypes.AI_Kamikaze_1));
        // ToList gives the station its own copy of the reward pack list, not the GameData list
        // itself.
        Add<SpawnerStation>(spawner, "objectHealth", 150f, "stationRewardPacksList", data.RewardPacks.ToList(), "explosionSize", 3, "totalScrapsOnDestroy", 8, "packsDropCount", 1);
        Register(data, PrefabTypes.SpawnerStation, spawner);
    }

    // ---- mission modes (MissionObjective.objectivePrefab; instantiated under GameMissionManager) ----

    public static BossesFleet Fleet(float percent, params PrefabTypes[] types) => new BossesFleet { fleetPercent = percent, fleetTypes = types.ToList() };

    public static GameObject SurvivalMode()
    {
        GameObject go = New("Mode_Survival");
        // Mini and mid boss fleets sit at 0.3 and 0.6, with a single end boss type.
        Add<SurvivalModeManager>(go, "MiniBossFleet", Fleet(0.3f, PrefabTypes.AI_MiniBoss), "MidBossFleet", Fleet(0.6f, PrefabTypes.AI_MidBoss),
            "EndBossFleetList", List(PrefabTypes.AI_Boss));
        Fill(go);
        return go;
    }

    public static GameObject EndlessMode()
    {
        GameObject go = New("Mode_Endless");
        // Set works on a plain object too, reaching PrefabToAddAfterMaxWaves by name. The first
        // two waves hold a mini boss and then a mid boss.
        EndlessBossesFleet bosses = Set(new EndlessBossesFleet
        {
            BossFleetWaves = List(new EndlessBossFleet { BossFleetWaves = List(PrefabTypes.AI_MiniBoss) }, new EndlessBossFleet { BossFleetWaves = List(PrefabTypes.AI_MidBoss) }),
        }, "PrefabToAddAfterMaxWaves", PrefabTypes.AI_MiniBoss);
        // Three spawn percentages are given, 0.3, 0.6 and 0.9, against the two fleet waves defined
        // above.
        Add<EndlessModeManager>(go, "bossesSpawnPercent", List(0.3f, 0.6f, 0.9f), "endlessBossFleet", bosses);
        Fill(go);
        return go;
    }

    /// <summary>Station Destroy (enemy station with rim spawners) or Station Protect (friendly station).</summary>
    public static GameObject StationMode(GameData data, bool protect, List<AIStationPart> parts)
    {
        GameObject go = New(protect ? "Mode_StationProtect" : "Mode_StationDestroy");
        SpriteRenderer mapIcon = Art(Child(go, "MapIcon"));
        List<BossesFleet> fleets = List(Fleet(0.4f, PrefabTypes.AI_MiniBoss), Fleet(0.8f, PrefabTypes.AI_MidBoss));
        // Both managers get the same map icon and the fleets at 0.4 and 0.8. Only the manager's
        // type differs.
        if (protect) Add<SProtectModeManager>(go, "mapIconSpriteRenderer", mapIcon, "BossesFleetsList", fleets);
        else Add<SDestroyModeManager>(go, "mapIconSpriteRenderer", mapIcon, "BossesFleetsList", fleets);

        GameObject manager = Child(go, "StationMissionManager");
        // The layer decides which side the stations are on. The stationLayer mask below is built
        // from it.
        manager.layer = protect ? GameData.PlayerLayer : GameData.EnemyLayer;
        // Two stations, the second away from the origin with its own rim of spawners.
        GameObject[] stations = { Child(manager, "MissionStation"), Child(manager, "MissionStation2", 30f, 15f) };
        // Both stations receive the same parts argument. Where the field's type matches, they
        // share that one list rather than holding copies.
        foreach (GameObject station in stations)
        {
            Art(station);
            station.AddComponent<AutoRotator>();
            Add<AIMissionStation>(station, "aIStationPartsList", parts, "rct", data.ClosestRadar, "radarRange", 10f);
        }
        // The second rim sits at (30, 15), matching the second station's position.
        GameObject rim = Child(manager, "SpawnerRim"), rim2 = Child(manager, "SpawnerRim2", 30f, 15f);
        // The rims carry an AutoRotator that starts with rotation turned off.
        Add<AutoRotator>(rim, "IsRotating", false);
        Add<AutoRotator>(rim2, "IsRotating", false);
        // The mask has the single bit of the manager's layer; for example, layer 8 gives 256.
        // Spawners are active only in destroy mode. The rims hold 2 and 7 spawners, all 6 units
        // out.
        Add<StationMissionManager>(manager, "stationLayer", (LayerMask)(1 << manager.layer),
            "stationsPartSpritesList", Enumerable.Range(0, 7).Select(i => new Sprite { name = "StationPart" + i }).ToList(),
            "aIStationsList", stations.Select(x => x.GetComponent<AIMissionStation>()).ToList(),
            "stationPartsHealthsList", List(new StationPartsHealth { aIThreatLevel = AIThreatLevel.Low, partHealth = 60 }, new StationPartsHealth { aIThreatLevel = AIThreatLevel.Mid, partHealth = 100 }),
            "ActivateSpawners", !protect, "SpawnerRimsList", List(new SpawnerRims { rimObject = rim, spawnerCount = 2, spawnersYPos = 6f },
                new SpawnerRims { rimObject = rim2, spawnerCount = 7, spawnersYPos = 6f }));
        Fill(go);
        return go;
    }

    /// <summary>BH (fleeing traders that drop packs) or GA (escorted traders to a goal): a TraderFleetManager with three traders.</summary>
    public static GameObject TraderMode(GameData data, bool escort)
    {
        GameObject go = New(escort ? "Mode_Guardian" : "Mode_Bounty");
        // The fleet starts 20 units above the mode's origin. Its movement holder is a plain child
        // object.
        GameObject fleet = Child(go, "TraderFleet", 0, 20f);
        GameObject holder = Child(fleet, "FleetMovementHolder");
        GameObject goal = Child(go, "FleetGoal");
        Art(goal);
        List<BossesFleet> fleets = escort ? List(Fleet(0.4f, PrefabTypes.AI_MiniBoss), Fleet(0.8f, PrefabTypes.AI_MidBoss))
            : List(Fleet(0.3f, PrefabTypes.AI_MiniBoss), Fleet(0.6f, PrefabTypes.AI_MidBoss));
        if (escort)
        {
            // Only escort mode has a goal, 150 units away on x, with its own map icon.
            Add<GAModeManager>(go, "BossesFleetsList", fleets, "fleetGoalXOffset", 150f, "fleetGoal", goal.transform, "fleetGoalMapIcon", Art(Child(goal, "MapIcon")));
        }
        else
        {
            Add<BHModeManager>(go, "BossesFleetsList", fleets, "fleetWarpDistance", 50f);
        }
        // Escorted traders are on the player's side and bounty targets on the enemy's. The
        // fleetLayerMask below uses the same layer.
        int layer = escort ? GameData.PlayerLayer : GameData.EnemyLayer;
        for (int i = 0; i < 3; i++)
        {
            // Traders form a shallow V: (−2, 0), (0, 1) and (2, 0).
            GameObject trader = Child(fleet, "Trader" + i, (i - 1) * 2f, i == 1 ? 1f : 0f);
            trader.layer = layer;
            Destructible(trader, 0.6f);
            // i % 3 gives the threat enum values 0, 1 and 2 in turn. The faction follows the mode.
            Add<TraderUnit>(trader, "maxHealth", 80f, "aIThreatLevel", (AIThreatLevel)(i % 3), "aIFaction", escort ? AIFaction.Blue : AIFaction.Red,
                "scrapsCount", 4, "rct", data.ClosestRadar, "mapIcon", Art(Child(trader, "MapIcon")), "HealthBarObject", Child(trader, "HealthBar"),
                "HealthBarSprite", Art(Child(trader, "HealthBarSprite")), "rewardPacksList", data.RewardPacks.ToList(), "packsDropCount", 1);
            Add<TraderUnitMovement>(trader, "enginePower", 2f, "maxEnginePower", 4f, "rotSpeed", 90f);
            // The health bar child is hidden only after TraderUnit has been handed a reference to
            // it.
            trader.transform.Find("HealthBar").gameObject.SetActive(false);
        }
        // The field name follows the mode. The MonoBehaviour lookup is meant to return the GA or
        // BH manager added above, converted to the field's type.
        Add<TraderFleetManager>(fleet, escort ? "gAModeManager" : "bHModeManager", go.GetComponent<MonoBehaviour>(),
            "fleetLayerMask", (LayerMask)(1 << layer), "tradersSpritesList", Enumerable.Range(0, 7).Select(i => new Sprite { name = "Trader" + i }).ToList(),
            "fleetMovementHolder", holder.transform, "movingSpeed", 2f, "allowWarping", !escort, "gardianAngleTarget", goal.transform,
            "disFromTargetToWin", 5f, "disFromPlayerToMove", 20f);
        // The back-reference can be set only now, once TraderFleetManager exists on the fleet
        // child.
        Set(go.GetComponent<MonoBehaviour>(), "traderFleetManager", fleet.GetComponent<TraderFleetManager>());
        // Fill comes last, after both managers are wired, so it blanks only fields still left
        // null.
        Fill(go);
        return go;
    }
}
