/*
 * Runs a mission mode built around a trader fleet, in which boss fleets appear as the traders are
 * destroyed. SetUpMode records the player as the mode target. StartMode sets the fleet moving,
 * points the main arrow at the fleet's first child and, after 2 seconds, may move the camera onto
 * it. SpawnBossesFleet receives a destruction fraction. Each boss fleet that qualifies warps the
 * traders away, is queued, and spawns 4 seconds later through SpawnBoss. EndMode reports hard-mode
 * wins, warps the fleet on a loss and cancels any pending boss spawns.
 */
using System.Collections.Generic;
using UnityEngine;

public class BHModeManager : MonoBehaviour, IMissionModeManager
{
    [Space]
    [Header("Mode Bonus Rating")]
    [SerializeField] private int MissionRating = 25000;
    [SerializeField] private float BonusRatingPerSecEarly = 20f;

    [Space]
    [SerializeField] private float fleetWarpDistance = 50f;

    private Transform targetTransform;
    [Space]
    [Header("Mode Logic")]
    [SerializeField] private TraderFleetManager traderFleetManager;
    [SerializeField] private List<BossesFleet> BossesFleetsList;
    /// <summary>
    /// Holds fleets that are waiting for a pending SpawnBoss call. Fleets leave the queue in the
    /// order they entered.
    /// </summary>
    private Queue<BossesFleet> currentBossFleets = new Queue<BossesFleet>();

    public void SetUpMode()
    {
        targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
    }

    public void StartMode()
    {
        StartFleetMovement();
    }

    public void EndMode(bool isPlayerWon)
    {
        if (isPlayerWon && SceneSingleton<GameMissionManager>.Instance.IsMissionHard())
        {
            var isBossBeated = SceneSingleton<RatingSystemManager>.Instance.IsRatingCompleted(RatingTypes.Boss);
            Singleton<GameAchievementsManager>.Instance?.BHMissionCompleted(isBossBeated);
        }

        if (!isPlayerWon)
        {
            WarpFleetEndGame();
        }
        // Cancels every pending SpawnBoss call, so any fleet already queued stays in the queue
        // unspawned.
        CancelInvoke(nameof(SpawnBoss));
    }

    public Transform GetModeTarget()
    {
        return targetTransform;
    }

    public int GetMissionCompletedRating()
    {
        return MissionRating;
    }

    public int GetBonusRating(bool isPlayerWon)
    {
        float currentTime = SceneSingleton<GameMissionManager>.Instance.GetGameTimeSec();
        float heatSeconds = SceneSingleton<GameHeatManager>.Instance.GetSecondsSurvived();

        // With 300 s of game time and 240 s survived in heat, earlyTime is 60. The bonus is then
        // 60 * 20 = 1200 at the default rate.
        float earlyTime = currentTime - heatSeconds;

        if (earlyTime > 0)
        {
            return (int)(earlyTime * BonusRatingPerSecEarly);
        }

        // isPlayerWon is not read. A difference of zero or less returns -1 rather than 0.
        return -1;
    }

    public void SpawnBossesFleet(float fleetDestructionPercent)
    {
        // Inverted to the surviving fraction before it is checked against CanSpawnFleet. A
        // destruction of 0.3 gives 0.7.
        float fleetNotDestroyedPercent = 1 - fleetDestructionPercent;

        foreach (BossesFleet bossFleet in BossesFleetsList)
        {
            // Each fleet whose condition is met warps the traders away and schedules one spawn; if
            // several qualify at once, each spawn takes the next fleet queued in currentBossFleets.
            if (bossFleet.CanSpawnFleet(fleetNotDestroyedPercent))
            {
                WarpFleetAway();
                // Marked as spawned right away, even though the spawn itself happens 4 seconds
                // later.
                bossFleet.isSpawned = true;
                currentBossFleets.Enqueue(bossFleet);
                Invoke(nameof(SpawnBoss), 4f);
            }
        }
    }

    public void SpawnBoss()
    {
        if(currentBossFleets.Count > 0)
        {
            // The fleet spawns at the trader fleet's first child. A call with nothing queued does
            // nothing.
            currentBossFleets.Dequeue().SpawnFleetPoint(traderFleetManager.transform.GetChild(0),null);
        }
    }

    private void StartFleetMovement()
    {
        // Passes true and the player transform here, whereas GAModeManager calls Setup(false).
        this.traderFleetManager.Setup(true, SceneSingleton<PlayerManager>.Instance.GetPlayerTransform());
        SceneSingleton<GameMissionManager>.Instance.SetMissionMainArrow(traderFleetManager.transform.GetChild(0), null);

        // Delayed by 2 seconds. The camera moves only when the skip-boss setting is off.
        Invoke(nameof(CameraTargetFleet), 2f);
    }

    private void WarpFleetAway()
    {
        this.traderFleetManager.WarpFleet(fleetWarpDistance);
    }

    /// <summary>
    /// Performs the same warp as WarpFleetAway, but is used when the player loses.
    /// </summary>
    private void WarpFleetEndGame()
    {
        this.traderFleetManager.WarpFleet(fleetWarpDistance);
    }

    private void CameraTargetFleet()
    {
        if (!SaveSystem.GetSkipBossSetting())
        {
            GameMissionManager gameMissionManager = SceneSingleton<GameMissionManager>.Instance;
            SceneSingleton<GameCameraManager>.Instance.SetCameraTarget(this.traderFleetManager.transform.GetChild(0), null, gameMissionManager.GetCameraSizeOffset());
        }
    }
}
