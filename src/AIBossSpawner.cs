/*
 * Spawns boss fleets and reacts when one is destroyed. SetUpAIFaction and SetUp must run before
 * SpawnBossWave, because the wave reads the stored faction and target transform. SpawnBossWave
 * builds a pooled AIFleetManager around that target and registers OnBossWaveDestroyed so the
 * GameManager is told when the fleet dies. It plays the boss entry sound and hands the camera to
 * the fleet centre; the run tutorial follows one second after the camera work ends. BossesFleet
 * holds one configured fleet, its spawn threshold and a flag that keeps it from spawning twice.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class AIBossSpawner : SceneSingleton<AIBossSpawner>
{
    private AIFaction bossWaveAIFaction = default;

    private Transform targetTransform = default;

    /// <summary>
    /// Stores the faction that every later SpawnBossWave call passes to its fleet manager.
    /// </summary>
    public void SetUpAIFaction(AIFaction bossWaveAIFaction)
    {
        this.bossWaveAIFaction = bossWaveAIFaction;
    }

    /// <summary>
    /// Picks the anchor the boss fleet spawns around: the player ship when isPlayerTargeting is
    /// true, otherwise the mission target.
    /// </summary>
    public void SetUp(bool isPlayerTargeting)
    {
        if (isPlayerTargeting)
        {
            targetTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        }
        else
        {
            targetTransform = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();
        }
    }

    /// <summary>
    /// Returns the fleet centre transform so callers can point arrows or the camera at it. With
    /// isRadius true the fleet is placed spawnDistance away from the stored target. Otherwise it is
    /// set up around target, and spawnDistance is not passed on.
    /// </summary>
    public Transform SpawnBossWave(List<PrefabTypes> typesList, float spawnDistance = 40, Action OnDestroyAction = null, bool changeSpeedWithHeat = false, bool isRadius = true, Transform target = null)
    {
        AIFleetManager afm = MasterPool.CreateNew(PrefabTypes.AIFleetManager, null).GetComponent<AIFleetManager>();

        if (isRadius)
        {
            afm.SetUpRadius(typesList, targetTransform, spawnDistance, OnDestroyAction, changeSpeedWithHeat, bossWaveAIFaction);
        }
        else
        {
            afm.SetUpInMiddle(typesList, targetTransform, target, OnDestroyAction, changeSpeedWithHeat, bossWaveAIFaction);
        }

        // Added after setup, so OnBossWaveDestroyed runs together with any OnDestroyAction given
        // to the fleet manager.
        afm.AddAction(OnBossWaveDestroyed);

        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.BossEntry, Vector2.zero);

        CameraTargetBossWave(afm.GetFleetCenter());

        return afm.GetFleetCenter();
    }

    public void OnBossWaveDestroyed()
    {
        SceneSingleton<GameManager>.Instance.BossWaveDestroyed();
    }

    /// <summary>
    /// With the skip setting off, the camera flies to the boss and calls CompleteBossTargeting when
    /// it finishes. With it on, the completion runs at once, so the tutorial still appears either
    /// way.
    /// </summary>
    private void CameraTargetBossWave(Transform boss)
    {
        if (SaveSystem.GetSkipBossSetting() == false)
        {
            SceneSingleton<GameCameraManager>.Instance.SetCameraTarget(boss, CompleteBossTargeting);
        }
        else
        {
            CompleteBossTargeting();
        }
    }

    private void CompleteBossTargeting()
    {
        // Waits one second before showing the run tutorial.
        TweenController.DelayedCall(1, () =>
        {
            SceneSingleton<TutorialMenuController>.Instance.ShowRunTutorial();
        });
    }
}
/// <summary>
/// One boss fleet from a data list. It becomes eligible once progress passes fleetPercent and can
/// then be spawned only once, because isSpawned is never reset here.
/// </summary>
[Serializable]
public class BossesFleet
{
    [HideInInspector] public bool isSpawned = false;
    public float fleetPercent = default;
    public List<PrefabTypes> fleetTypes = new List<PrefabTypes>();

    /// <summary>
    /// The comparison is strict. With fleetPercent 0.5, a percent of 0.5 returns false and 0.51
    /// returns true.
    /// </summary>
    public bool CanSpawnFleet(float percent)
    {
        return percent > fleetPercent && isSpawned == false;
    }

    public void SpawnFleet(Action OnDestroyAction = null)
    {
        // Set before spawning, so a CanSpawnFleet check made during the spawn already sees the
        // fleet as spawned.
        isSpawned = true;
        Transform boss = SceneSingleton<AIBossSpawner>.Instance.SpawnBossWave(fleetTypes, Singleton<AIDataStore>.Instance.GetBossSpawningRadius(), OnDestroyAction);
        // The arrow always uses the Red faction colour, whatever faction the wave was given.
        SceneSingleton<PlayerArrowsManager>.Instance.SpawnArrow(boss, Singleton<AIDataStore>.Instance.bossSprite, Singleton<AIDataStore>.Instance.GetFactionColor(AIFaction.Red));
    }

    public void SpawnFleetPoint(Transform target, Action OnDestroyAction = null)
    {
        isSpawned = true;
        // The last two arguments are isRadius false and the point target, so the fleet is set up
        // around that target instead of on a ring. The radius argument is ignored on that path.
        Transform boss = SceneSingleton<AIBossSpawner>.Instance.SpawnBossWave(fleetTypes, Singleton<AIDataStore>.Instance.GetBossSpawningRadius(), OnDestroyAction, false, false, target);
        SceneSingleton<PlayerArrowsManager>.Instance.SpawnArrow(boss, Singleton<AIDataStore>.Instance.bossSprite, Singleton<AIDataStore>.Instance.GetFactionColor(AIFaction.Red));
    }
}
