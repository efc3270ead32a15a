/*
 * Drops waves of mines along the turret's trail while it moves. FixedUpdate starts a SpawnMines
 * coroutine each spawn-rate period. Update tracks the movement direction from frame to frame and
 * turns the spawn-point holder to face it. Each wave is handed to MinesManager once it is done.
 * Stun and disable only pause spawning, and RefreshTurret scales the rate and count per spawn from
 * level-up rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MineSpawnerTurretController : TurretController
{
    private MineSpawnerCore minesCore;
    private MinesManager minesManager;
    private Mine coreMine;
    private float minesSpawnRate;
    [SerializeField]
    private float minesCountPerSpawn;
    private float spawnRadius;


    private bool isTurretActive = true;
    private float rotOffset = 90;

    [Space]
    [Header("Mines Spawning")]
    [SerializeField]
    private Transform minesPossHolder;
    [SerializeField]
    private List<Transform> minesSpawnPoints;
    [SerializeField]
    private float timeBetweenTwoMines;

    private Vector3 previousPosition;
    private Vector3 lastMoveDirection;

    private AudioManager audioManager;
    private float timer;


    public override void StunTurret(bool isStunned)
    {
        isTurretActive = !isStunned;
    }
    public override void DisableTurret()
    {
        isTurretActive = false;
    }
    public override void ActivateTurret()
    {
        isTurretActive = true;
    }

    public override void SetTurret(Core core)
    {
        audioManager = AudioManager.Instance;
        minesManager = MinesManager.Instance;

        minesCore = (MineSpawnerCore)core;
        coreMine = minesCore.coreMine;
        minesSpawnRate = minesCore.minesSpawnRate;
        minesCountPerSpawn = minesCore.minesCountPerSpawn;
        spawnRadius = minesCore.spawnRadius;

        isTurretActive = true;
    }
    public override void RefreshTurret()
    {
        base.RefreshTurret();

        MineFieldLevelUpReward lvlReward = (MineFieldLevelUpReward)PlayerDataStore.Instance.GetLevelUpReward(minesCore);

        if (lvlReward != null)
        {
            float repeats = PlayerDataStore.Instance.GetLevelUpRewardsCount(minesCore);

            // Both values start from the core's base, so repeated refreshes do not stack: base
            // count 3 with two repeats gives 7.
            minesSpawnRate = UnityEngineSystem.CalcPercent(minesCore.minesSpawnRate, lvlReward.minesRechargeRatePercent * repeats);
            minesCountPerSpawn = minesCore.minesCountPerSpawn + (repeats * 2);
        }
    }
    private IEnumerator SpawnMines()
    {
        bool breakTime = false;

        // Uses the last minesCountPerSpawn spawn points, or all of them when the count is more
        // than the spawn points.
        int spawnPointsIteration = Mathf.Max(0, minesSpawnPoints.Count - (int)minesCountPerSpawn);

        List<MineController> spawnedMinesList = new List<MineController>();

        // With 5 points and a count of 3, the loop runs over points 2, 3 and 4; a count of 7
        // starts at 0 and uses all 5.
        for (int i = spawnPointsIteration; i < minesSpawnPoints.Count; i++)
        {
            GameObject mineObject = MasterPool.GetPos(coreMine.minePrefab, transform.position);

            MineController mineController = mineObject.GetComponent<MineController>();
            mineController.SetMine(coreMine, coreController.GetCoreTargetDetectionType(), turretChipsContainer);
            spawnedMinesList.Add(mineController);

            TweenController.LocalMove(mineObject.transform, minesSpawnPoints[i].position, TweenDuration.Very_Short);

            // The flag flips on each mine, so the sound and wait come after the 2nd, 4th and later
            // even mines, releasing them in pairs timeBetweenTwoMines apart.
            if (breakTime)
            {
                audioManager.PlaySFX(AudioClipTypes.Gun_Mine);
                yield return new WaitForSeconds(timeBetweenTwoMines);
            }

            breakTime = !breakTime;
        }

        // Mines are registered only after the whole wave, including its waits.
        minesManager?.AddMinesList(spawnedMinesList);
    }

    private void FixedUpdate()
    {
        if (!isTurretActive)
            return;

        // TimeToSpawn runs first and resets the timer even when the turret is standing still, so a
        // period with no movement spawns nothing.
        if (TimeToSpawn() && lastMoveDirection != Vector3.zero)
            StartCoroutine(SpawnMines());
    }

    private void Update()
    {
        // Zero when the turret has not moved since the last frame.
        lastMoveDirection = (transform.position - previousPosition).normalized;
        previousPosition = transform.position;

        if (minesPossHolder != null)
        {
            Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, lastMoveDirection);

            Vector3 euler = lookRotation.eulerAngles + new Vector3(0, 0, rotOffset);

            minesPossHolder.transform.rotation = Quaternion.Lerp(minesPossHolder.transform.rotation, Quaternion.Euler(euler), Time.deltaTime * 10);
        }
    }

    protected bool TimeToSpawn()
    {
        // timer starts at 0, so the first check after setup passes at once.
        if (timer < Time.time)
        {
            timer = Time.time + minesSpawnRate;
            return true;
        }

        return false;
    }

    public override void DestroyTurret()
    { }
}
