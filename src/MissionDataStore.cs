/*
 * Holds the mission and difficulty selection across scenes and saves the chosen mission index and
 * difficulty index in PlayerPrefs. RefreshData rebuilds the current difficulty, mission and
 * objective from those saved indices. The objective is always taken from the mission's objective
 * list by the difficulty type's integer value, so each mission or difficulty setter recomputes it.
 * The class also answers queries about all missions, their unlock status and localized difficulty
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionDataStore : Singleton<MissionDataStore>
{
    [SerializeField] private List<Mission> missionsList;
    private Mission currentMission;
    private MissionObjective currentMissionObjective;

    private Difficulty currentMissionDifficulty;
    [SerializeField]
    private List<Difficulty> DifficultiesList;


    void OnEnable()
    {
        // Goes through Instance rather than this, so a duplicate's OnEnable refreshes the
        // surviving singleton.
        Instance.RefreshData();
    }

    public void RefreshData()
    {
        // The saved difficulty index is used directly as a list position, so it must be valid.
        // With nothing saved it is 1, the second entry.
        currentMissionDifficulty = DifficultiesList[GetCurrentMissionDifficultyIndex()];

        // Keeps a mission that is already set, for example by SetTestingMission or
        // SetCurrentMission, instead of reloading the saved one.
        if (currentMission == null)
        {
            currentMission = missionsList[GetCurrentMissionIndex()];
        }

        // The enum value of the difficulty type picks the objective, so each mission's objective
        // list needs one entry per difficulty type, in enum order.
        currentMissionObjective = currentMission.MissionsObjectiveList[(int)currentMissionDifficulty.difficultyType];
    }

    public Mission GetCurrentMission()
    {
        return currentMission;
    }

    public int GetCurrentMissionIndex()
    {
        // Defaults to 0, the first mission, when nothing has been saved.
        return PlayerPrefs.GetInt("CurrentMissionPlayCanvas", 0);
    }

    public Mission GetCurrentMission(int index)
    {
        return missionsList[index];
    }

    public List<Mission> GetAllMissions()
    {
        return missionsList;
    }

    public int GetMissionsCount()
    {
        return missionsList.Count;
    }

    public void SetCurrentMission(int index)
    {
        PlayerPrefs.SetInt("CurrentMissionPlayCanvas", index);
        currentMission = missionsList[index];
        // Needs currentMissionDifficulty to be set already, which RefreshData does in OnEnable.
        currentMissionObjective = currentMission.MissionsObjectiveList[(int)currentMissionDifficulty.difficultyType];
    }

    public void SetTestingMission(Mission testingMission, DifficultyTypes testingDifficulty)
    {
        this.currentMission = testingMission;
        // Sets only the in-memory mission and objective. Nothing is written to PlayerPrefs, and
        // currentMissionDifficulty stays as it is.
        this.currentMissionObjective = currentMission.MissionsObjectiveList[(int)testingDifficulty];
    }


    public MissionObjective GetCurrentMissionObjective()
    {
        return currentMissionObjective;
    }

    public bool IsAllMissionUnlocked()
    {
        // Returns true for an empty mission list.
        foreach (Mission mission in missionsList)
        {
            if (!mission.IsMissionUnlocked())
            {
                return false;
            }
        }

        return true;
    }

    public Difficulty GetCurrentMissionDifficulty()
    {
        return currentMissionDifficulty;
    }

    public int GetCurrentMissionDifficultyIndex()
    {
        return PlayerPrefs.GetInt("Difficulty Type", 1);
    }

    public string GetDifficultyText(DifficultyTypes difficulty)
    {
        foreach (Difficulty difficultyEntry in DifficultiesList)
        {
            if (difficulty == difficultyEntry.difficultyType)
            {
                return LocalizationSystem.Instance.GetIDString(difficultyEntry.diffecultyTextID);
            }
        }

        // When no entry matches the given type, the name of the first entry is returned.
        return LocalizationSystem.Instance.GetIDString(DifficultiesList[0].diffecultyTextID);
    }

    public int GetDifficultyCount()
    {
        return DifficultiesList.Count;
    }

    public void SetMissionDifficulty(int difficultyType)
    {
        PlayerPrefs.SetInt("Difficulty Type", difficultyType);
        // The argument is used as a list index and is saved that way. The objective is then chosen
        // by that entry's enum type.
        currentMissionDifficulty = DifficultiesList[difficultyType];
        currentMissionObjective = currentMission.MissionsObjectiveList[(int)currentMissionDifficulty.difficultyType];
    }
}

[System.Serializable]
public class Difficulty
{
    /// <summary>
    /// Localization ID of the difficulty's display name, resolved in GetDifficultyText.
    /// </summary>
    public string diffecultyTextID;
    public DifficultyTypes difficultyType;

    [Space]
    public float enemiesDamageModifier;
    public float enemiesHealthModifier;
}
