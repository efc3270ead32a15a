/*
 * Declares the game's shared enums, the interfaces that components implement for damage, repair,
 * detection, movement, spawning, stunning, map nodes, mission modes and building, and a
 * leaderboard entry struct. None of it holds logic: it only fixes names, numeric values and method
 * signatures that other code relies on.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AIBossPartTypes
{
    Front,
    Back,
    Center,
    CenterFront,
    CenterBack,
}
public enum AIFaction
{
    /// <summary>
    /// None and Player share the value 2, so they are the same value at runtime: a comparison with
    /// AIFaction.None is also true for Player, and the name ToString returns for 2 is not
    /// determined by the code.
    /// </summary>
    None = 2,
    Blue = 0,
    Red = 1,
    Player = 2,
}
public enum AIThreatLevel
{
    /// <summary>
    /// Values follow declaration order (Low 0, Mid 1, High 2, Boss 3, MiniBoss 4, None 5, MidBoss
    /// 6), so numeric order does not match the order the names suggest.
    /// </summary>
    Low, Mid, High, Boss, MiniBoss, None, MidBoss
}
public enum AchievementTypes
{
    minesCount,
    dronesCount,
    HQDronesCount,
    shieldCount,
    fuelCount,
    wallCount,
    chipsCount,

};
public enum AudioClipTypes
{
    /// <summary>
    /// Explicit values restart the count for each group: Gun_Gatling through Gun_Nuke take 1 to 13,
    /// Explosion_Small is 21 and Shield_Hit is 51, leaving gaps such as 14 to 19 with no name.
    /// </summary>
    None = 0,
    Gun_Gatling,
    Gun_Tesla,
    Gun_Cannon,
    Gun_Sniper,
    Gun_EMP,
    Gun_Rocket,
    Gun_Flame,
    Gun_BlackHoler,
    Gun_SonicWave,
    Gun_Mine,
    Gun_Flak,
    Gun_Shotgun,
    Gun_Nuke,
    Explosion_Tiny = 20,
    Explosion_Small,
    Explosion_Big,
    Explosion_BlackHole,
    BossEntry = 25,
    AI_Warp,
    Drone_Engineer = 30,
    Drone_Scrap_PickUp,
    Drone_Attack,
    Core_Change = 40,

    HQ_Engine_Boost = 41,
    HQ_Weapon_Change = 42,

    Shield_Up = 50,
    Shield_Hit,
    Shield_Down,

    RewardPack_PickUp = 60,
    RewardPack_LevelUp,

    UI_Click = 70,
    UI_SwitchClick,
    UI_Hover,
    UI_ClickTree,
    UI_Rate,



}
public enum ChipTypes
{
    None,
    Shrapnel,
    Exploding,
    Piercing,
    Chain,
    Mammoth,
    HQControl,
}

public enum CurserTypes
{
    None,
    Normal,
    Shooting,
    ShootingDisabled,
    Hand,
    Invisible,
}
public enum DetectionType
{
    None,
    Player,
    Enemy,
    Scrap,
}
public enum DifficultyTypes
{
    Easy, Normal, Hard
}
public enum GameVersion
{
    Alpha,
    Demo,
    FullGame,

    /// <summary>
    /// Beta takes 3, after FullGame's 2.
    /// </summary>
    Beta
}
public interface IBossBoost
{

    void ActivateBoost();
    void DeactivateBoost();
    bool CanBoost();
}
public interface IBuilder
{
    void PieceDestroyed(CoreController cc);
    List<Vector3> GetSurroundingEmpty(CoreController core, List<Vector3> Surroundings);
    List<CoreController> GetSurroundingCoreControllers(CoreController core);
}

public interface IDamageable
{
    float GetMaxHealth();
    void TakeDamage(float damage);
    void TakeFullDamage();
}

public interface IDestructible
{
    /// <summary>
    /// Implementers must provide both a getter and a setter.
    /// </summary>
    [SerializeField] int maxHealth { get; set; }
}

public interface IDetectable
{
    Transform GetDetectionTransform();
    bool IsDetectionType(DetectionType detectionType);
}



public interface IMapNode
{
    void ActivateNode();
    void DeactivateNode();
    void SetEvent(MapNodesManager manager, Vector3 pos);
}

public interface IMissionModeManager
{
    void SetUpMode();
    void StartMode();
    void EndMode(bool isPlayerWon);
    Transform GetModeTarget();
    int GetMissionCompletedRating();
    int GetBonusRating(bool isPlayerWon);
}
public interface IMovable
{
    void SonicWavePush(Vector3 targetPos);
    void StartBlackHoleSuck(Vector3 targetPos, float suckForce);
    void StopBlackHoleSuck();
}
public interface IPickable
{
    void SetCollectingState(bool isCollecting);
    Transform GetPickable(Vector2 pos, float range);
    void ReturnPickable(Transform pickable);
    void CollectPickable(Transform pickable);
}

public interface IRepairable
{

    float GetDamagePercent();
    void Repair(float repairAmount);
    bool CanRepair();
    bool IsBeingRepaired();
    void SetRepairStatue(bool statue);


}

public interface ISpawner
{


    void SetUp(bool isActivated, bool isPlayerTargeting);
    void PauseSpawner();
    void ResumeSpawner();
    void BossActivated();
    void BossDectivated();
}

public interface IStunnable
{
    bool IsStunned();
    void Stun(float stunDuration);
}
public enum InputTypes
{
    MoveUp,
    MoveDown,
    MoveLeft,
    MoveRight,
    Radar,
    Build,
    Shoot,
    Boost,
}


public enum Languages
{
    /// <summary>
    /// Numbering starts at 1 (Russian is 4), so default(Languages), which is 0, matches no named
    /// language.
    /// </summary>
    English = 1, ChineseSimplified, ChineseTraditional, Russian
}
/// <summary>
/// Default instances have null username and userAvatar, and zero rank and score.
/// </summary>
public struct LeaderboardData
{
    public string username;
    public Texture2D userAvatar;
    public int rank;
    public int score;
}
