/*
 * Holds inspector switches for testing and answers queries about them. Mission queries need
 * isTestingMissions and EnableTestingManager. Every other switch also needs isTestingRest, checked
 * through IsTestingRest. Getters for values and lists return their data whether or not the
 * matching gate is on. The list getters log an error when their list is empty, or null in the case
 * of drones, but still return what they hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestingManager : Singleton<TestingManager>
{
    [Space]
    [Header("Testing Control Panel")]
    private bool EnableTestingManager = true;

    [Space]
    [SerializeField] public bool isTestingMissions;
    [Space]
    [SerializeField] private Mission testingMission;
    [SerializeField] private DifficultyTypes testingDifficulty;

    [Space]
    [SerializeField] public bool isTestingRest;

    [Space]
    [Header("Game Time")]
    [SerializeField] private bool isOverwriteGameStartTime;
    [SerializeField] private float OverwriteGameStartTimePercent;

    [SerializeField] private bool isOverwriteGameTime;
    [SerializeField] private float OverwriteGameTimePercent;
    
    [Space]
    [Header("Building")]
    [SerializeField] private bool isDestroyCoreRightClick;
    [SerializeField] private bool isStunCoreRightClick;
    [Space]
    [SerializeField] private bool isOverwriteBuildingSize;
    /// <summary>
    /// These limits are public fields, so they can be read without any gate.
    /// </summary>
    public int buildingLimitX = 3;
    public int buildingLimitY = 3;

    [Space]
    [Header("Player Testing")]
    [SerializeField] private bool isPlayerInvincible;
    [Space]
    [SerializeField] private bool isPlayerOneShotKill;
    [Space]
    [SerializeField] private bool isPlayerUltraSpeed;
    [Space]
    [SerializeField] private bool isPlayerUnlimitedFuel;
    [Space]
    [SerializeField] private bool isPlayerDisabledHQWeapon;
    [Space]
    [SerializeField] private bool isTestingPlayerHQWeapon;
    [SerializeField] private TurretCore testingPlayerHQWeapon;
    [Space]
    [SerializeField] private bool isTestingPlayerHQDronesList;
    [SerializeField] private List<Drone> testingPlayerHQDronesList;

    [Space(5)]
    [Header("Rewards Testing")]
    [Space]
    [SerializeField] private bool isPrintTotalTreePrice;
    [Space]
    [SerializeField] private bool isTestingRewardsList;
    [SerializeField] private List<Reward> TestingRewards;
    [Space]
    [SerializeField] private bool isTestingRewardPacksList;
    [SerializeField] private List<RewardPack> TestingRewardPacks;
    [Space]
    [SerializeField] private bool UnlockAllRewards;
    [SerializeField] private bool LockAllRewards;

    [Space(5)]
    [Header("AI Testing")]
    [SerializeField] private bool stopSpawningBossAI;
    [Space]
    [SerializeField] private bool SpawningBossAIOnTopPlayer;
    [Space]
    [SerializeField] private bool StopSpawningSwarmAI;
    [Space]
    [SerializeField] private bool StopSpawningSwarmAIWaves;
    [Space]
    [SerializeField] private bool StopSpawningPatrolAI;
    [Space]
    [SerializeField] private bool SpawningSwarmAIFromList;
    [SerializeField] private List<PrefabTypes> TestingSwarmAISpawnsList;
    [Space]
    [SerializeField] private bool SpawningPatrolAIFromList;
    [SerializeField] private List<GameObject> TestingPatrolAISpawnsList;

    [Space(5)]
    [Header("MapEvents Testing")]
    [Space]
    [SerializeField] private bool StopSpawningMapEvents;
    [Space]
    [SerializeField] private bool SpawningMapEventsFromList;
    [Space]
    [SerializeField] private List<PrefabTypes> TestingMapEventsList;
    [Space]
    [SerializeField] private bool isOverridingMapEventPercent;
    [Space] 
    [SerializeField] [Range(0,1f)] private float mapEventPercent;

    public void DisableTestingManager() => EnableTestingManager = false;

    /// <summary>
    /// This is the shared gate for every switch except mission testing.
    /// </summary>
    private bool IsTestingRest() => isTestingRest && EnableTestingManager;

    public bool IsTestingMissions() => isTestingMissions && EnableTestingManager;
    /// <summary>
    /// This returns the mission whatever the flags are; IsTestingMissions is the gate.
    /// </summary>
    public Mission GetTestingMission() => testingMission;
    public DifficultyTypes GetTestingDifficulty() => testingDifficulty;
    protected override void Awake()
    {
        base.Awake();
        // This runs after base.Awake. Because DisableTestingManager also only clears the flag,
        // from here on every gated query in this class returns false.
        EnableTestingManager = false;
    }

    public bool IsOverwriteGameStartTime() => isOverwriteGameStartTime && IsTestingRest();
    /// <summary>
    /// Value getters such as this one return the raw setting regardless of the flags; only the Is
    /// methods carry the gate.
    /// </summary>
    public float GetOverwriteGameStartTimePercent() => OverwriteGameStartTimePercent;
    public bool IsOverwriteGameTime() => isOverwriteGameTime && IsTestingRest();
    public float GetOverwriteGameTime() => OverwriteGameTimePercent;

    public bool IsDestroyCoreRightClick() => isDestroyCoreRightClick && IsTestingRest();
    public bool IsStunCoreRightClick() => isStunCoreRightClick && IsTestingRest();
    public bool IsOverwriteBuildingSize() => isOverwriteBuildingSize && IsTestingRest();
    public bool IsPlayerInvincible() => isPlayerInvincible && IsTestingRest();
    public bool IsPlayerOneShotKill() => isPlayerOneShotKill && IsTestingRest();
    public bool IsPlayerUltraSpeed() => isPlayerUltraSpeed && IsTestingRest();
    public bool IsPlayerUnlimitedFuel() => isPlayerUnlimitedFuel && IsTestingRest();
    public bool IsPlayerDisabledHQWeapon() => isPlayerDisabledHQWeapon && IsTestingRest();
    public bool IsTestingPlayerHQWeapon() => isTestingPlayerHQWeapon && IsTestingRest();
    /// <summary>
    /// When no turret is assigned, this logs an error but still returns the field as it is.
    /// </summary>
    public TurretCore GetTestingPlayerHQWeapon() {
        if(testingPlayerHQWeapon == null)
            Debug.LogError("Please choose a Turret HQ Core in Testing Manager");
       return testingPlayerHQWeapon;
    }
    public bool IsTestingPlayerHQDronesList() => isTestingPlayerHQDronesList && IsTestingRest();
    /// <summary>
    /// This checks only for a null list, so an empty list passes without a log.
    /// </summary>
    public List<Drone> GetTestingPlayerHQDronesList() { if(testingPlayerHQDronesList == null)Debug.LogError("Please choose at least one HQ Drone in Testing Manager"); return testingPlayerHQDronesList; }
    public bool IsPrintTotalTreePrice() => isPrintTotalTreePrice && IsTestingRest();

    public bool IsTestingRewardsList() => isTestingRewardsList && IsTestingRest();

    public List<Reward> GetTestingRewardsList()
    {
        // An empty list is logged but still returned to the caller.
        if (TestingRewards.Count == 0)
        {
            Debug.LogError("Please choose one or more Testing rewards in Testing Manager");
        }
        return TestingRewards;
    }

    public bool IsTestingRewardPacksList() => isTestingRewardPacksList && IsTestingRest();
    public RewardPack GetRandomTestingRewardPack() {
        if (TestingRewardPacks.Count == 0) {
            Debug.LogError("Please choose one or more Testing rewardPacks in Testing Manager");
        }

        // Random.Range with int arguments excludes its upper bound, so the index runs from 0 to
        // Count - 1; three packs give 0, 1 or 2. With an empty list the error is logged first, and
        // the index 0 that follows then throws.
        return TestingRewardPacks[Random.Range(0, TestingRewardPacks.Count)];
    }
    public bool IsUnlockAllRewards() {
        // Setting both lock and unlock is logged as a conflict, but each query still returns its
        // own flag, so both can be true under the gate.
        if(UnlockAllRewards && LockAllRewards)
            Debug.LogError("Please choose to lock or unlock all rewards in Testing Manager");
        return UnlockAllRewards && IsTestingRest();
    }
    /// <summary>
    /// This has the same conflict check as IsUnlockAllRewards, so the log appears whichever of the
    /// two is queried.
    /// </summary>
    public bool IsLockAllRewards() { if (UnlockAllRewards && LockAllRewards) Debug.LogError("Please choose to lock or unlock all rewards in Testing Manager"); return LockAllRewards && IsTestingRest(); }

    public bool IsStopSpawningBossAI() => stopSpawningBossAI && IsTestingRest();
    public bool IsSpawningBossAIOnTopPlayer() =>  SpawningBossAIOnTopPlayer && IsTestingRest();
    public bool IsStopSpawningSwarmAI() => StopSpawningSwarmAI && IsTestingRest();
    public bool IsStopSpawningSwarmWaveAI() => StopSpawningSwarmAIWaves && IsTestingRest();
    public bool IsStopSpawningPatrolAI() => StopSpawningPatrolAI && IsTestingRest();

    public bool IsSpawningSwarmAIFromList() => SpawningSwarmAIFromList && IsTestingRest();
    public PrefabTypes GetTestingSwarmAISpawn()
    {
        if(TestingSwarmAISpawnsList.Count == 0)
        {
            Debug.LogError("Please choose one or more Swarm AI to spawn from in Testing Manager");
        }
        // This uses the same uniform pick as the reward packs, with indexes from 0 to Count - 1.
        return TestingSwarmAISpawnsList[Random.Range(0, TestingSwarmAISpawnsList.Count)];
    }

    public bool IsSpawningPatrolAIFromList() => SpawningPatrolAIFromList && IsTestingRest();
    public GameObject GetTestingPatrolAISpawn()
    {
        if (TestingPatrolAISpawnsList.Count == 0)
        {
            Debug.LogError("Please choose one or more Patrols to spawn from in Testing Manager");
        }
        return TestingPatrolAISpawnsList[Random.Range(0, TestingPatrolAISpawnsList.Count)];
    }

    /// <summary>
    /// This returns true when StopSpawningMapEvents is set and rest testing is on.
    /// </summary>
    public bool IsSpawningMapEvents() => StopSpawningMapEvents && IsTestingRest();
    public bool IsSpawningMapEventsFromList() => SpawningMapEventsFromList && IsTestingRest();

    public PrefabTypes GetTestingMapEventSpawn()
    {
        if (TestingMapEventsList.Count == 0)
        {
            Debug.LogError("Please choose one or more Map Events to spawn from in Testing Manager");
        }
        // The entry is picked uniformly, with indexes from 0 to Count - 1.
        return TestingMapEventsList[Random.Range(0, TestingMapEventsList.Count)];
    }

    public bool IsOverridingMapEventPercent() => isOverridingMapEventPercent && IsTestingRest();
    public float GetMapEventPercent() => mapEventPercent;
}
