/*
 * Persists game progress and settings in the FBPP key-value store, inside a save directory that is
 * separate for each user. OnEnable configures FBPP with auto-save off, and it runs ResetGame to
 * seed defaults when no save file existed beforehand. With auto-save off, values from plain
 * setters reach disk only at the next SaveGame; meta points, system unlocks and resets call it
 * themselves. Booleans are stored as the ints 1 and 0.
 */
using System.IO;
using UnityEngine;

public class SaveSystem : Singleton<SaveSystem>
{
    private static string saveFileName = "SaveData.txt";

    private static string GetFilePath(string fileName)
    {
        return GetSaveDir()  + "/" + fileName;
    }

    /// <summary>
    /// Under Steam, each account gets a subfolder named by its Steam ID, which keeps saves apart
    /// per account, and the folder is created if it is missing. Any exception falls back to the
    /// plain persistent data path.
    /// </summary>
    private static string GetSaveDir()
    {
        try
        {
            var path = Application.persistentDataPath;

            if (SteamManager.Initialized)
            {
                path += "/" + Steamworks.SteamUser.GetSteamID().ToString();
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }
        catch
        {
            return Application.persistentDataPath;
        }
    }

    public static bool IsSaveFileAvilable()
    {
        return File.Exists(GetFilePath(saveFileName));
    }

    private void OnEnable()
    {
        // Existence is checked before FBPP starts, so the first-run test reflects the disk as it
        // was found.
        var isFirstTime = !IsSaveFileAvilable();
        var path = GetSaveDir();
        var cfg = new FBPPConfig
        {
            SaveFileName = saveFileName,
            AutoSaveData = false,
            SaveFilePath = path
        };
        FBPP.Start(cfg);
        if (isFirstTime)
        {
            ResetGame();
        }
    }

    public static void ResetGame()
    {
        // Settings, the language, volume levels and key bindings are read before DeleteAll so they survive a
        // progress reset.
        int currentResulation = GetResulationSetting();
        int currentScreenMode = GetScreenModeSetting();
        bool currentSkipBossState = GetSkipBossSetting();
        int currentLanguage = GetLanguageSetting();

        float currentMasterSliderValue = AudioSlidersController.GetMasterSlider();
        float currentMusicSliderValue = AudioSlidersController.GetMusicSlider();
        float currentSFXSliderValue = AudioSlidersController.GetSFXSlider();

        FindObjectOfType<InputDataStore>().LoadInputKeyCodes();

        FBPP.DeleteAll();

        // A reset starts the player with 55 meta points; SaveMetaPoints saves at once, and
        // SaveGame runs again at the end after the settings have been restored.
        SaveMetaPoints(55);

        FindObjectOfType<RewardDataStore>().LockRewards();

        SaveResulationSetting(currentResulation);
        SaveScreenModeSetting(currentScreenMode);
        SaveLanguageSetting(currentLanguage);
        SaveSkipBossSetting(currentSkipBossState);

        AudioSlidersController.SetMasterSlider(currentMasterSliderValue);
        AudioSlidersController.SetMusicSlider(currentMusicSliderValue);
        AudioSlidersController.SetSFXSlider(currentSFXSliderValue);

        FindObjectOfType<InputDataStore>().SaveInputKeyCodes();

        SaveGame();
    }

    public static void SaveGame()
    {
        FBPP.Save();
    }

    public static int GetMetaPoints()
    {
        return FBPP.GetInt("MetaPoints", 0);
    }

    public static void SaveMetaPoints(int points)
    {
        FBPP.SetInt("MetaPoints", points);
        SaveGame();
    }

    public static int GetResulationSetting()
    {
        return FBPP.GetInt("ResulationSetting", 0);
    }

    public static void SaveResulationSetting(int index)
    {
        FBPP.SetInt("ResulationSetting", index);
    }

    public static bool GetSkipBossSetting()
    {
        // Only a stored 1 counts as true; a missing key reads as 0, which means false.
        return FBPP.GetInt("SkipBossSetting", 0) == 1;
    }

    public static void SaveSkipBossSetting(bool state)
    {
        FBPP.SetInt("SkipBossSetting", (state == true ? 1 : 0));
    }

    public static int GetScreenModeSetting()
    {
        return FBPP.GetInt("ScreenModeSetting", 0);
    }

    public static void SaveScreenModeSetting(int index)
    {
        FBPP.SetInt("ScreenModeSetting", index);
    }

    public static int GetLanguageSetting()
    {
        return FBPP.GetInt("LanguageSetting", 0);
    }

    public static void SaveLanguageSetting(int index)
    {
        FBPP.SetInt("LanguageSetting", index);
    }

    /// <summary>
    /// Unlock state uses the bare reward name as its key, while toggle state appends "Toggled" to
    /// the name and system unlocks append "Unlocked".
    /// </summary>
    public static void UnlockReward(string name)
    {
        FBPP.SetInt(name, 1);
    }

    public static void LockReward(string name)
    {
        FBPP.SetInt(name, 0);
    }

    public static bool IsRewardUnlocked(string name)
    {
        return FBPP.GetInt(name, 0) == 1;
    }

    public static void UnToggleReward(string name)
    {
        FBPP.SetInt(name + "Toggled", 0);
    }

    public static void ToggleReward(string name)
    {
        FBPP.SetInt(name + "Toggled", 1);
    }

    public static bool IsRewardToggled(string name)
    {
        // The default here is 1, so a reward that was never toggled off counts as toggled, whereas
        // unlocks default to locked.
        return FBPP.GetInt(name + "Toggled", 1)  == 1;
    }

    public static void UnlockSystem(string name)
    {
        FBPP.SetInt(name + "Unlocked", 1);
        SaveGame();
    }

    public static bool IsSystemUnlocked(string name)
    {
        return FBPP.GetInt(name + "Unlocked", 0) == 1;
    }

    /// <summary>
    /// Each binding is stored as the KeyCode's int under the input index followed by "Input", so
    /// index 3 uses the key "3Input"; GetKey returns the given default when nothing is stored.
    /// </summary>
    public static void SaveKey(int inputKey, KeyCode keyCode)
    {
        FBPP.SetInt(inputKey.ToString() + "Input", (int)keyCode);
    }

    public static KeyCode GetKey(int inputKey, KeyCode defaultKeyCode)
    {
        return (KeyCode)FBPP.GetInt(inputKey.ToString() + "Input", (int)defaultKeyCode);
    }
}
