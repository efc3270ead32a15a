/*
 * Gives each spawnable prefab kind an explicit integer, so members are identified by number rather
 * than by declaration order, and the regions group them by role rather than by value range.
 */
using UnityEngine;

/// <summary>
/// Enum of all prefab that can be spawn.
/// It used to know which prefab is the most fitted for a given spawn action. 
/// It used also to spawn the prefab.
/// </summary>
public enum PrefabTypes
{
    #region Default
    /// <summary>
    /// None is 1, so default(PrefabTypes), which is 0, matches no named member; an uninitialized
    /// field reads as an unnamed value rather than None.
    /// </summary>
    None = 1,

    Object_ShipPart = 2,
    Object_BuildingHologram = 3,
    #endregion

    #region Object_ShipSystem

    ShipSystem_Radar = 4,
    ShipSystem_Shield = 5,

    #endregion

    #region ShipUtility
    Range_Turret = 6,
    Range_Shield = 7,
    Range_Chip = 8,
    /// <summary>
    /// MinesField and Clock take 999 and 998, far outside the 6 to 8 run of the other range
    /// entries, so range kinds cannot be picked out by a numeric interval.
    /// </summary>
    Range_MinesField = 999,
    Range_Clock = 998,
    #endregion

    #region Projectiles
    Projectile_Basic = 9,
    Projectile_HomingRocket = 10,
    Projectile_Area = 11,
    Projectile_BlackHole = 12,
    Projectile_EMP = 13,
    Projectile_Continous = 14,
    Projectile_SonicWave = 15,
    Object_Mine = 16,
    Object_BlackHole = 17,


    Projectile_Line_Tesla = 45,
    Projectile_Line_Sniper = 46,

    Projectile_Area_Cannon = 50,
    Projectile_Area_Homing = 51,
    Projectile_Area_Flak = 52,
    Projectile_Homing_Nuke = 53,

    /// <summary>
    /// Decoration members sit in the projectiles region but use the 501 to 505 block; a member's
    /// region says nothing about its number.
    /// </summary>
    Decoration_4Sides = 501,
    Decoration_3Sides = 502,
    Decoration_2Sides = 503,
    Decoration_Antenna = 504,
    Decoration_Engine = 505,
    #endregion

    #region Drone
    Drone_Scrapper = 18,
    Drone_Engineer = 19,
    Drone_Attack = 20,
    #endregion

    #region Object_Misc
    Object_Scrap = 21,
    #endregion

    #region MAP
    MapNode = 23,
    MapIcon = 48,
    Object_Asteroid_Debri = 129,
    Object_Asteroid_Small = 130,
    Object_Asteroid_Mid = 131,
    Object_Asteroid_Big = 132,
    #endregion




    #region AI SHIPS
    AI_Kamikaze_1 = 250,
    AI_Kamikaze_2 = 251,
    AI_Kamikaze_3 = 252,

    AI_Tank = 255,
    AI_Tank_Shielded = 256,
    AI_Tank_Wide = 257,

    AI_Pyro_1 = 260,
    AI_Pyro_1_Shielded = 261,
    AI_Pyro_2 = 262,
    AI_Pyro_2_Shielded = 263,

    AI_Shotgun_1 = 265,
    AI_Shotgun_1_Shielded = 266,
    AI_Shotgun_2 = 267,
    AI_Shotgun_2_Shielded = 268,

    AI_DronesCarrier_1 = 270,
    AI_DronesCarrier_2 = 271,
    AI_DronesCarrier_3 = 272,

    AI_ProjectileShip_1 = 275,
    AI_ProjectileShip_2 = 276,
    AI_ProjectileShip_3 = 277,
    AI_ProjectileShip_4 = 278,
    AI_ProjectileShip_5 = 279,

    AI_Following_Flak = 280,
    AI_Following_Sniper = 281,
    AI_Following_Drones = 282,
    AI_Following_Spawn_Kamakazi = 283,
    AI_Following_Spawner = 284,

    // boss
    AI_Boss = 55,
    /// <summary>
    /// MiniBoss and MidBoss take 56 and 57, next to AI_Boss at 55 and below the 250-and-up block of
    /// the other AI ships.
    /// </summary>
    AI_MiniBoss = 56,
    AI_MidBoss = 57,
    #endregion

    #region Turn
    AI_Guard_Level1 = 75,
    AI_Guard_Level2 = 76,
    #endregion
    /// <summary>
    /// AIFleetManager and the MapEvents entries lie outside any region yet still carry explicit
    /// numbers; the MapEvents block skips 102.
    /// </summary>
    AIFleetManager = 90,

    MapEvents_AsteroidField = 100,
    MapEvents_ContainerField = 101,
    MapEvents_Station = 103,
    MapEvents_Empty = 104,
    MapEvents_Spawner_Station = 105,

    #region Pickables
    Object_Container_Common = 133,
    Object_Container_Rare = 134,
    Object_Container_Epic = 135,
    Object_Container_Legendary = 136,

    Object_RewardPack = 200,
    UI_RewardPack = 201,
    UI_RewardPackLayoutPos = 202,

    Object_ScrapPack = 203,
    #endregion

    #region Particles
    Particle_AreaEffect = 300,
    Particle_CoreBuilt = 301,
    Particle_EMPShock = 302,
    Particle_Explosion = 303,
    Particle_PickableCollected = 304,
    Particle_ProjectileImpact_1 = 305,
    Particle_ProjectileImpact_2 = 306,
    Particle_ProjectileShieldImpact_1 = 307,
    Particle_ProjectileShieldImpact_2 = 308,
    Particle_Warp = 309,
    #endregion

    #region AI STATIONS
    AI_StationPart_Level1 = 400,
    AI_StationPart_Level2 = 401,
    AI_StationPart_Level3 = 402,
    AI_Part_Disabled = 403,

    AI_MissionStationPart_Level1 = 404,
    AI_MissionStationPart_Level2 = 405,
    AI_MissionStationPart_Level3 = 406,
    AI_MissionStationPart_Level4 = 407,

    AI_Station_Spawner = 408,
    #endregion

    #region UI
    UI_PopUpText = 450,
    #endregion

    /// <summary>
    /// Every value in the enum is currently distinct; a new member must take an unused number,
    /// since a repeated value would make two names compare equal.
    /// </summary>
    SpawnerStation = 510,
}
