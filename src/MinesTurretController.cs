/*
 * Runs a mine-field turret that lays mines in sections placed on the empty cells of a ring three
 * cells out from its core. SetTurret and RefreshTurret create one MinesSectionManager per empty
 * cell, keyed by its local offset. FixedUpdate spawns a mine each time the recharge interval
 * passes while the turret is active and under its mine cap. Sections are picked shuffle-bag style
 * so each gets a mine before any gets a second, and MineDestroyed lowers the count so spawning can
 * resume.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinesTurretController : TurretController
{
    Dictionary<Vector3, MinesSectionManager> minesSectionManagersDict;

    /// <summary>
    /// Between them the two lists hold each section once, and a section moves from the spawning
    /// list to the spawned list when it receives a mine.
    /// </summary>
    List<MinesSectionManager> spawningMinesSectionList;
    List<MinesSectionManager> spawnedMinesSectionList;

    MinesCore minesCore = null;
    float minesRechargeRate = 0f;
    int maxMinesCount = 0;
    GameObject turretRange = null;
    bool isTurretActive = true;

    /// <summary>
    /// Raised by each spawn and lowered by MineDestroyed, then compared against maxMinesCount in
    /// UpdateMines.
    /// </summary>
    int minesCount = 0;
    bool isSpawning = false;
    float timer = 0f;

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

    public override void DestroyTurret()
    {
        foreach (MinesSectionManager sectionManager in spawningMinesSectionList)
        {
            sectionManager.RemoveMines();
        }

        foreach (MinesSectionManager sectionManager in spawnedMinesSectionList)
        {
            sectionManager.RemoveMines();
        }
    }

    public override void SetTurret(Core core)
    {
        minesSectionManagersDict = new Dictionary<Vector3, MinesSectionManager>();

        minesCore = (MinesCore)core;
        minesRechargeRate = minesCore.minesRechargeRate;
        maxMinesCount = minesCore.maxMinesCount;
        minesCount = 0;

        // Each empty offset returned here gets its own section object.
        List<Vector3> mineFieldSurroundings = coreController.GetBuilder().GetSurroundingEmpty(coreController, Surroundings);

        foreach (Vector3 v in mineFieldSurroundings)
        {
            AddMinesSectionManager(v);
        }

        // Every section starts out eligible for the first round of spawns.
        spawningMinesSectionList = minesSectionManagersDict.Values.ToList();
        spawnedMinesSectionList = new List<MinesSectionManager>();

        isSpawning = true;
        isTurretActive = true;
    }

    private void AddMinesSectionManager(Vector3 v)
    {
        GameObject MinesSectionObject = Instantiate(minesCore.minesSectionObject, turretTransform);
        MinesSectionObject.transform.localPosition = v;

        MinesSectionManager sectionManager = MinesSectionObject.GetComponent<MinesSectionManager>();
        minesSectionManagersDict.Add(v, sectionManager);

        sectionManager.SetMinesSection(this, minesCore.coreMine, coreController.GetCoreTargetDetectionType(), turretChipsContainer);
    }

    public override void PreviewTurret(Core core, bool showPreview = false)
    {
        base.PreviewTurret(core, showPreview);
        if (turretRange == null)
        {
            turretRange = MasterPool.CreateNew(PrefabTypes.Range_MinesField, transform);
        }

        turretRange.SetActive(showPreview);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();
        MineFieldLevelUpReward levelUpReward = (MineFieldLevelUpReward)Singleton<PlayerDataStore>.Instance.GetLevelUpReward(minesCore);
        if (levelUpReward != null)
        {
            float LevelUpRewardsCount = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(minesCore);
            // Base stats are scaled by the reward percent times the number of rewards earned, so a
            // 5 percent reward earned 3 times passes 15 to CalcPercent.
            minesRechargeRate = UnityEngineSystem.CalcPercent(minesCore.minesRechargeRate, levelUpReward.minesRechargeRatePercent * LevelUpRewardsCount);
            // The cast to int drops any fraction of the scaled count.
            maxMinesCount = (int)(UnityEngineSystem.CalcPercent(minesCore.maxMinesCount, levelUpReward.maxMinesCountPercent * LevelUpRewardsCount));
        }

        List<Vector3> mineFieldSurroundings = coreController.GetBuilder().GetSurroundingEmpty(coreController, Surroundings);
        List<Vector3> removelist = new List<Vector3>();
        // Sections whose cell is no longer empty lose their mines, and their keys are queued and
        // removed after the loop, since the dictionary cannot change while its keys are
        // enumerated.
        foreach (Vector3 v in minesSectionManagersDict.Keys)
        {
            if (mineFieldSurroundings.Contains(v))
            {
                minesSectionManagersDict[v].UpdateMinesChipsContainer(turretChipsContainer);
            }
            else
            {
                removelist.Add(v);
                minesSectionManagersDict[v].RemoveMines();
            }
        }

        foreach (Vector3 v in removelist)
        {
            minesSectionManagersDict.Remove(v);
        }

        // Cells that became empty since the last refresh get new sections.
        foreach (Vector3 v in mineFieldSurroundings)
        {
            if (!minesSectionManagersDict.Keys.Contains(v))
            {
                AddMinesSectionManager(v);
            }
        }

        // Resets the shuffle bag so every current section, old or new, is eligible again.
        spawningMinesSectionList = minesSectionManagersDict.Values.ToList();
        spawnedMinesSectionList = new List<MinesSectionManager>();
        UpdateMines(true);
    }

    private void SpwanMine()
    {
        // With no sections there is nowhere to place a mine, so spawning stays off until
        // MineDestroyed or RefreshTurret turns it back on.
        if (minesSectionManagersDict.Count == 0)
        {
            UpdateMines(false);
            return;
        }

        minesCount++;

        GetSpawningPoint().SpawnMine();

        UpdateMines(true);
    }

    /// <summary>
    /// The parameter shadows the field, so this.minesCount is the live count. Without an argument
    /// one mine is taken off.
    /// </summary>
    public void MineDestroyed(int minesCount = 1)
    {
        this.minesCount -= minesCount;
        UpdateMines();
    }

    /// <summary>
    /// Spawning true if current minesCount is less the the maximum minesCount
    /// </summary>
    private void UpdateMines(bool canSpawn = true)
    {
        // For example, with maxMinesCount 5 the fifth spawn makes the count 5 and stops spawning,
        // and one MineDestroyed drops it to 4 and restarts it.
        isSpawning = minesCount < maxMinesCount && canSpawn;
    }

    private void FixedUpdate()
    {
        if (isTurretActive && isSpawning && TimeToSpawn())
        {
            SpwanMine();
        }
    }

    protected bool TimeToSpawn()
    {
        // For example, with minesRechargeRate 2 and the timer at 0, a check at time 0.5 spawns and
        // sets the timer to 2.5, so the next spawn waits for the first fixed step after 2.5.
        if (timer < Time.time)
        {
            timer = Time.time + minesRechargeRate;

            return true;
        }

        return false;
    }

    private MinesSectionManager GetSpawningPoint()
    {
        // Once every section has had a mine, the spawned sections refill the bag for the next
        // round.
        if (spawningMinesSectionList.Count == 0)
        {
            spawningMinesSectionList = new List<MinesSectionManager>(spawnedMinesSectionList);
            spawnedMinesSectionList.Clear();
        }

        var tempMinesSection = spawningMinesSectionList[Random.Range(0, spawningMinesSectionList.Count)];
        spawningMinesSectionList.Remove(tempMinesSection);
        spawnedMinesSectionList.Add(tempMinesSection);

        return tempMinesSection;
    }

    #region Mine Field TurretRange Surroundings
    /// <summary>
    /// Twenty-four offsets forming the border of a 7 by 7 square centred on the core, each three
    /// cells out on x or y.
    /// </summary>
    List<Vector3> Surroundings = new List<Vector3>()
        {
            new Vector3(3, -3),
            new Vector3(3, -2),
            new Vector3(3, -1),
            new Vector3(3, 0),
            new Vector3(3, 1),
            new Vector3(3, 2),
            new Vector3(3, 3),
            new Vector3(2, -3),
            new Vector3(2, 3),
            new Vector3(1, -3),
            new Vector3(1, 3),
            new Vector3(0, -3),
            new Vector3(0, 3),
            new Vector3(-1, -3),
            new Vector3(-1, 3),
            new Vector3(-2, -3),
            new Vector3(-2, 3),
            new Vector3(-3, -3),
            new Vector3(-3, -2),
            new Vector3(-3, -1),
            new Vector3(-3, 0),
            new Vector3(-3, 1),
            new Vector3(-3, 2),
            new Vector3(-3, 3),
        };
    #endregion
}
