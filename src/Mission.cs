/*
 * Holds one mission's settings as an asset: text IDs, arrow look, unlock cost, three objectives,
 * and flags for timers, distance counter, boss bars and camera. Unlocking spends MissionCost meta
 * points and records the asset's name in SaveSystem. A mission counts as unlocked when its name is
 * recorded, when it costs 0, or on a Steam beta build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Mission", menuName = "ScriptableObjects/Missions/New Mission")]
public class Mission : ScriptableObject
{
    [Space]
    public string MissionLeaderBoardName;

    [Space]
    [Header("Strings")]
    public string MissionNameTextID;
    public string MissionDescTextID;

    [Space]
    [Header("Mission Main Arrow")]
    public Sprite MissionArrowIcon;
    public Color MissionArrowColor;

    [Space]
    [Header("Values")]
    public int MissionCost;

    [Space]
    [Header("Mission Rating")]
    public bool CanBeCompleted = true;

    /// <summary>
    /// Starts with three empty objectives. Each objective carries its own difficulty, prefab, AI
    /// configuration and time.
    /// </summary>
    [Space]
    public List<MissionObjective> MissionsObjectiveList = new List<MissionObjective>()
    {
        new MissionObjective(),
        new MissionObjective(),
        new MissionObjective()
    };

    [Space]
    [Header("Timers")]
    public bool isEndless;

    public bool hasTimer;

    public bool isTimeEndCondition;
    public bool isPlayerWinWhenTimerIsOver;
    public bool isTimerCountingDown;

    [Space]
    public bool hasDistanceCounter;

    public bool hasBossBars;

    [Space]
    [Header("Camera")]
    public bool isOffsetPlayer;
    public float playerYOffset;

    public float cameraTargetSizeOffset = -1f;

    public bool CanUnlockMission()
    {
        return Singleton<MetaEconomySystem>.Instance.CanSpendMetaPoints(MissionCost);
    }

    public void UnlockMission()
    {
        Singleton<MetaEconomySystem>.Instance.ModifyMetaPoints(-MissionCost);
        // Keyed by the asset name, so renaming the asset changes which save entry it reads.
        SaveSystem.UnlockSystem(name);
    }

    public bool IsMissionUnlocked()
    {
        // The build manager can be missing, so it is checked before the beta query.
        if (Singleton<GameBuildManager>.Instance != null)
        {
            if (Singleton<GameBuildManager>.Instance.IsSteamBeta())
            {
                return true;
            }
        }

        return SaveSystem.IsSystemUnlocked(name) || MissionCost == 0;
    }
}

[Serializable]
public class MissionObjective
{
    public DifficultyTypes missionDiffeculty;

    [Space]
    public Sprite objectiveSprite;
    public GameObject objectivePrefab;
    public MissionAIConfiguration objectiveAIConfiguration;
    public string objectiveACHID;

    /// <summary>
    /// Time in minutes; GameMissionManager.GetGameTimeSec turns it into seconds.
    /// </summary>
    public float objectiveTime = 600f;
}
