/*
 * Checks that meta points survive a rebuilt host and that a game reset returns them to the default
 * of 55 while keeping the saved resolution, screen mode, music volume and key binding.
 * BootSaveSystem builds the input and reward stores before the save object, and the test boots
 * twice with a host reset between.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveSystemTests : GameTest
{
    private static void BootSaveSystem()
    {
        Host.Build(() =>
        {
            GameObject stores = new GameObject("Stores");
            // The single default binding, MoveUp on W, is the fallback that the final GetKey call
            // must not return.
            SceneKit.Add<InputDataStore>(stores, "ignoredKeyCodes", new List<KeyCode>(), "defaultInputKeyCodesList", new List<InputKeyCode>
            {
                new InputKeyCode { inputKeyCodeID = "Controls_MoveUp", inputType = InputTypes.MoveUp, keyCode = KeyCode.W },
            });
            SceneKit.Add<RewardDataStore>(new GameObject("Rewards"), "rewardsUnlockedList", new List<Reward>());
            new GameObject("Save").AddComponent<SaveSystem>();
        });
    }

    [Fact]
    public void MetaPointsOutliveARestartAndResetKeepsTheSettings()
    {
        BootSaveSystem();
        Assert.Equal(55, SaveSystem.GetMetaPoints());

        SaveSystem.SaveMetaPoints(70);
        SaveSystem.SaveResulationSetting(1);
        SaveSystem.SaveScreenModeSetting(2);
        AudioSlidersController.SetMusicSlider(0.3f);
        SaveSystem.SaveKey((int)InputTypes.MoveUp, KeyCode.UpArrow);
        SaveSystem.SaveGame();

        Host.Reset();
        // After the reset, the persistent path points back at the test folder, so the second boot
        // reads what SaveGame wrote.
        Host.PersistentDataPath = DataPath;
        BootSaveSystem();
        Assert.Equal(70, SaveSystem.GetMetaPoints());

        SaveSystem.ResetGame();
        Assert.Equal(55, SaveSystem.GetMetaPoints());
        Assert.Equal(1, SaveSystem.GetResulationSetting());
        Assert.Equal(2, SaveSystem.GetScreenModeSetting());
        Assert.Equal(0.3f, AudioSlidersController.GetMusicSlider());
        Assert.Equal(KeyCode.UpArrow, SaveSystem.GetKey((int)InputTypes.MoveUp, KeyCode.W));
    }
}
