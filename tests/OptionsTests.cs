/*
 * These tests drive the options, controls and reset screens with scripted input lines such as
 * "button X", "slider X value", "key K" and "wait seconds", passed to Play or the boot helpers.
 * They then check three things: the screen text from ShowScreen, the values stored in SaveSystem,
 * and live Unity state. A reboot through BootMenu or BootOptions shows whether a change was stored
 * or only shown. Every test ends by asserting that Host.Exceptions stayed empty.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : GameTest
{
    [Fact]
    public void ResolutionAndScreenModeApplyOnApplyAndSkipBossIsKept()
    {
        // A left press on the first boot leaves the text at 1280 X 720 and the apply button
        // disabled.
        BootOptions("button ResolutionLeftButton");
        Assert.Contains("ResolutionText: 1280 X 720", ShowScreen());
        Assert.False(Find<Button>("OptionsApplyButton").interactable);

        Play("button ResolutionRightButton", "button ResolutionRightButton", "button ResolutionRightButton",
            "button ResolutionRightButton", "button ScreenModeLeftButton");
        string screen = ShowScreen();
        Assert.Contains("ResolutionText: 2560 X 1440", screen);
        Assert.Contains("ScreenModeText: Windowed", screen);
        Assert.True(Find<Button>("OptionsApplyButton").interactable);
        // The arrows only change the shown choice, so the stored resolution index stays 0 until
        // apply.
        Assert.Equal(0, SaveSystem.GetResulationSetting());

        // The short wait lets the apply run before the stored indexes and the live Screen size and
        // mode are read.
        Play("button OptionsApplyButton", "wait 0.1");
        Assert.Equal(3, SaveSystem.GetResulationSetting());
        Assert.Equal(2, SaveSystem.GetScreenModeSetting());
        Assert.Equal(2560, UnityEngine.Screen.width);
        Assert.Equal(FullScreenMode.Windowed, UnityEngine.Screen.fullScreenMode);
        Assert.False(Find<Button>("OptionsApplyButton").interactable);

        // Pressing the Off button turns skipping on and stores it at once, with no apply, and the
        // button swaps to its On form.
        Play("button SkipBossOffButton");
        Assert.True(SaveSystem.GetSkipBossSetting());
        Assert.Contains("SkipBossOnButtonText: Skip boss camera: On", ShowScreen());
        // The unapplied left press is dropped when leaving through the back button, so index 3
        // stays stored.
        Play("button ResolutionLeftButton", "button OptionsBackButton");
        Assert.Equal(3, SaveSystem.GetResulationSetting());

        // A fresh boot fills the screen from stored values only, so these texts prove the apply
        // and the skip setting persisted.
        BootOptions();
        screen = ShowScreen();
        Assert.Contains("ResolutionText: 2560 X 1440", screen);
        Assert.Contains("ScreenModeText: Windowed", screen);
        Assert.Contains("SkipBossOnButtonText", screen);
        Play("button SkipBossOnButton");
        Assert.False(SaveSystem.GetSkipBossSetting());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ChangingTheLanguageSwapsTextsAndFontsAndApplySavesIt()
    {
        // The language picker shows the new name at once, but other texts stay English until
        // apply.
        BootOptions("button LanguageRightButton");
        Assert.Contains("LanguageText: 简体中文", ShowScreen());
        Assert.Contains("PlayButtonText: Play", ShowScreen());

        Play("button OptionsApplyButton", "wait 0.1");
        Assert.Equal(1, SaveSystem.GetLanguageSetting());
        string screen = ShowScreen();
        Assert.Contains("PlayButtonText: 开始", screen);
        Assert.Contains("ScreenModeText: 全屏", screen);
        Assert.Contains("DemoText: 试玩版", screen);
        // Applying a language swaps each text's font as well as its wording.
        Assert.Equal("ChineseSimplifiedFont", Find<TextMeshProUGUI>("PlayButtonText").font.name);
        Assert.Equal("ChineseSimplifiedFont", Find<TextMeshProUGUI>("NewsletterText").font.name);

        // The menu's language buttons switch at once but do not save.
        Play("key Escape", "wait 2", "button Language_Russian");
        Assert.Contains("PlayButtonText: Играть", ShowScreen());
        Assert.Equal("RussianFont", Find<TextMeshProUGUI>("NewsletterText").font.name);
        Assert.Equal(1, SaveSystem.GetLanguageSetting());

        // Rebooting loads the stored language, 1, not the Russian picked from the menu.
        BootMenu();
        Assert.Contains("PlayButtonText: 开始", ShowScreen());
        Assert.Equal(Languages.ChineseSimplified, Singleton<LocalizationSystem>.Instance.GetCurrentLanguage());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void VolumeSlidersSetTheirLabelsTheMusicVolumeAndAreSaved()
    {
        // Sliders update their percent labels right away.
        BootOptions("slider MasterVolumeSlider 0.8", "slider MusicVolumeSlider 0.5");
        string screen = ShowScreen();
        Assert.Contains("MasterVolumePercent: 80%", screen);
        Assert.Contains("MusicVolumePercent: 50%", screen);
        Assert.Equal(0.5f, AudioSlidersController.GetMusicSlider());
        // Background music plays at master times music, 0.8 × 0.5 = 0.4, checked to three
        // decimals.
        Assert.Equal(0.4f, GameObject.Find("BackgroundAudioManager").GetComponent<AudioSource>().volume, 3);

        // Sliders store their values without apply, so a reboot after the back button still shows
        // 50% and 0.8.
        Play("button OptionsBackButton");
        BootOptions();
        Assert.Contains("MusicVolumePercent: 50%", ShowScreen());
        Assert.Equal(0.8f, Find<Slider>("MasterVolumeSlider").value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PanelsShownAgainStillFollowTheVolumeAndTheMetaPoints()
    {
        // SLIPS 14: the % labels keep following a slider after their panel was hidden and shown.
        BootOptions();
        // Turning the canvas off and on again checks that the labels still follow their sliders
        // afterwards.
        GameObject options = GameObject.Find("OptionsCanvas");
        options.SetActive(false);
        options.SetActive(true);
        Play("slider SFXVolumeSlider 0.3");
        Assert.Contains("SFXVolumePercent: 30%", ShowScreen());

        // SLIPS 15: meta-point texts on a screen that was hidden while points were spent show the new amount.
        GameObject toggles = GameObject.Find("ToggleCanvas");
        // The toggle canvas is hidden while research spends meta points, then shown again to check
        // its text updates.
        toggles.SetActive(false);
        Play("key Escape", "wait 2", "button PlayMenuButton", "wait 2", "button NextMissionButton", "button ResearchButton");
        toggles.SetActive(true);
        Assert.Contains("ToggleMetaPointsText: 5\n", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RebindingAKeyRefusesABoundKeyAndOnlyApplySavesIt()
    {
        // Out of view, and not yet made ready by its screen's opening.
        BootMenu("button ControlsResetButton");
        // The reset button is unclickable here, and the refusal is recorded in the screen log
        // rather than thrown.
        Assert.Contains("Can't click button: ControlsResetButton", Screen.ToString());
        Play("button OptionsButton", "wait 2", "button ControlsButton", "wait 2", "button ControlKey_MoveUp");
        Assert.Contains("ControlKey: Press a key", ShowScreen());
        // S is refused for MoveUp, so the binding stays W and nothing counts as a pending change.
        Play("key S");
        Assert.DoesNotContain("Press a key", ShowScreen());
        Assert.Equal(KeyCode.W, Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveUp));
        Assert.False(Find<Button>("ControlsApplyButton").interactable);

        Play("button ControlKey_MoveUp", "key UpArrow");
        Assert.Equal(KeyCode.UpArrow, Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveUp));
        Assert.Contains("ControlKey: UpArrow", ShowScreen());
        // The new key is live in InputDataStore, but the stored key stays W until apply.
        // KeyCode.None is the default when nothing is stored.
        Assert.Equal(KeyCode.W, SaveSystem.GetKey((int)InputTypes.MoveUp, KeyCode.None));
        Play("button ControlsApplyButton", "wait 0.1");
        Assert.Equal(KeyCode.UpArrow, SaveSystem.GetKey((int)InputTypes.MoveUp, KeyCode.None));

        // Leaving with an unapplied choice drops it, so the live key goes back to the applied
        // UpArrow.
        Play("button ControlKey_MoveUp", "key I", "button ControlsBackButton", "wait 2");
        Assert.Equal(KeyCode.UpArrow, Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveUp));

        // Reset restores W and stores it immediately.
        Play("button ControlsButton", "wait 2", "button ControlsResetButton");
        Assert.Equal(KeyCode.W, SaveSystem.GetKey((int)InputTypes.MoveUp, KeyCode.None));
        Assert.Contains("ControlKey: W", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ResetProgressNeedsItsFirstStepKeepsTheSettingsWipesTheProgressAndGoesBackToTheIntro()
    {
        // This builds state that the reset must keep apart: applied language and resolution, skip
        // boss, music volume, and meta points spent on research.
        BootOptions("button LanguageRightButton", "button ResolutionRightButton", "button OptionsApplyButton",
            "button SkipBossOffButton", "slider MusicVolumeSlider 0.5",
            "key Escape", "wait 2", "button PlayMenuButton", "wait 2", "button NextMissionButton", "button ResearchButton");
        Assert.True(SaveSystem.IsSystemUnlocked("Mission_StationDestroy"));

        // The confirm button can't be clicked before the first reset step, so nothing is wiped.
        Play("key Escape", "wait 2", "button OptionsButton", "wait 2", "button ConfirmResetButton", "wait 1");
        Assert.Contains("Can't click button: ConfirmResetButton", Screen.ToString());
        Assert.True(SaveSystem.IsSystemUnlocked("Mission_StationDestroy"));

        // Counting the sent events first lets the Skip below look only at events the reset sends.
        int sentBefore = AnalyticsEvent.Sent.Count;
        Play("button ResetProgressButton", "wait 1", "button ConfirmResetButton", "wait 1");
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        Assert.Contains(AnalyticsEvent.Sent.Skip(sentBefore), x => x.Name == "Reset Game Button Pressed");
        // Progress returns to 55 meta points with nothing unlocked, while language, resolution,
        // skip boss and music volume survive.
        Assert.Equal(55, SaveSystem.GetMetaPoints());
        Assert.False(SaveSystem.IsSystemUnlocked("Mission_StationDestroy"));
        Assert.Equal(1, SaveSystem.GetLanguageSetting());
        Assert.Equal(1, SaveSystem.GetResulationSetting());
        Assert.True(SaveSystem.GetSkipBossSetting());
        Assert.Equal(0.5f, AudioSlidersController.GetMusicSlider());

        // After five seconds the intro hands over to the main menu, which still shows the kept
        // Chinese texts.
        Play("wait 5");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.Contains("PlayButtonText: 开始", ShowScreen());
        Assert.Empty(Host.Exceptions);
    }

    // ---- helpers ----
    private void BootOptions(params string[] lines)
    {
        // The two-second wait lets the options screen finish opening before the test's own lines
        // run.
        BootMenu("button OptionsButton", "wait 2");
        Play(lines);
    }
}
