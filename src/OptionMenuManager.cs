/*
 * Runs the options menu. Resolution, screen mode and language choices are staged in index fields,
 * and Apply is enabled only while they differ from the values SaveSystem holds. Apply waits for
 * the end of the frame, then applies the display and language choices, stores the settings and
 * saves the game. Back reloads the stored values, which throws away unapplied choices. Audio
 * sliders are passed to AudioSlidersController as soon as they move, and the skip-boss toggle is
 * saved straight away. Resetting takes two steps: a reset button, then a confirm button that wipes
 * the save and goes to the intro scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class OptionMenuManager : MonoBehaviour
{

    [SerializeField]
    private Vector3 OptionCamPos;

    [Space]
    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// This is an index into resolutions. It is staged and only reaches the screen through
    /// ApplySettings.
    /// </summary>
    private int resolutionsIndex;
    [SerializeField]
    private List<Resolution> resolutions;

    [Space]
    private int screenModesIndex;
    [SerializeField]
    private List<ScreenMode> screenModesList;

    [Space]
    private int languageIndex;
    [SerializeField]
    private List<LanguageOption> languagesList;

    [Space]
    [Header("UI")]
    [SerializeField]
    private TextMeshProUGUI resolutionText;
    [SerializeField]
    private TextMeshProUGUI screenModeText;
    [SerializeField]
    private TextMeshProUGUI languageText;

    [SerializeField]
    private Slider MasterAudioSlider;
    [SerializeField]
    private Slider MusicAudioSlider;
    [SerializeField]
    private Slider SFXAudioSlider;

    [Space]
    [SerializeField]
    private Button applyButton;

    [Space]
    [SerializeField]
    private GameObject backButton;


    [Space]
    [SerializeField]
    private GameObject ResetButton;
    [SerializeField]
    private GameObject ApplyResetButton;
    [Space]
    private bool isSkipBoss;
    [SerializeField]
    private GameObject activateSkipBossButton;
    [SerializeField]
    private GameObject deactivateSkipBossButton;
    public void ShowOptionMenu()
    {

        // Pressing Escape while the options are open acts like the Back button.
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(BackButton);

        LoadSettingsValues();
        // The back button becomes usable only once the camera reaches the options position.
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(OptionCamPos, () => {
            backButton.SetActive(true);
            backButton.GetComponent<Button>().interactable = true;



        });
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);
        
        // Each time the menu opens, the reset confirm is hidden again and the reset button is
        // restored.
        ObjectSystem.ReScale(ResetButton, 1);
        ObjectSystem.ReScale(ApplyResetButton, 0);
        ResetButton.GetComponent<Button>().interactable = true;

    }


    private void Start()
    {
        LoadSettingsValues();
    }

    private void SaveSettingsValues()
    {
        SaveSystem.SaveResulationSetting(resolutionsIndex);
        SaveSystem.SaveScreenModeSetting(screenModesIndex);
        SaveSystem.SaveLanguageSetting(languageIndex);
        AudioSlidersController.SetMasterSlider(MasterAudioSlider.value);
        AudioSlidersController.SetMusicSlider(MusicAudioSlider.value);
        AudioSlidersController.SetSFXSlider(SFXAudioSlider.value);
        Singleton<AudioSlidersController>.Instance.OnSlidersChange();
    }

    private void LoadSettingsValues()
    {
        // The stored indexes are used directly on the lists, so each must lie within its list's
        // range.
        resolutionsIndex = SaveSystem.GetResulationSetting();
        resolutionText.text = resolutions[resolutionsIndex].width.ToString() + " X " + resolutions[resolutionsIndex].height.ToString();
        screenModesIndex = SaveSystem.GetScreenModeSetting();
        screenModeText.text = Singleton<LocalizationSystem>.Instance.GetIDString(screenModesList[screenModesIndex].Text);
        languageIndex = SaveSystem.GetLanguageSetting();
        languageText.text = Singleton<LocalizationSystem>.Instance.GetIDString(languagesList[languageIndex].Text);
        isSkipBoss = SaveSystem.GetSkipBossSetting();
        activateSkipBossButton.SetActive(!isSkipBoss);
        deactivateSkipBossButton.SetActive(isSkipBoss);
        MasterAudioSlider.value = AudioSlidersController.GetMasterSlider();
        MusicAudioSlider.value = AudioSlidersController.GetMusicSlider();
        SFXAudioSlider.value = AudioSlidersController.GetSFXSlider();
        RefreshApplyButton();
    }


    private bool IsSettingsValuesChanged()
    {
        if (resolutionsIndex != SaveSystem.GetResulationSetting())
            return true;

        if (screenModesIndex != SaveSystem.GetScreenModeSetting())
            return true;

        if (languageIndex != SaveSystem.GetLanguageSetting())
            return true;



        if (MasterAudioSlider.value != AudioSlidersController.GetMasterSlider())
            return true;

        if (MusicAudioSlider.value != AudioSlidersController.GetMusicSlider() )
            return true;

        if (SFXAudioSlider.value != AudioSlidersController.GetSFXSlider() )
            return true;
        return false;
    }

    /// <summary>
    /// ApplySettings must run before SaveSettingsValues. It decides whether to call
    /// Screen.SetResolution by comparing the staged indexes with the stored ones. Once they are
    /// saved, those values match and the resolution would never change.
    /// </summary>
    IEnumerator WaitAtLeastAFrameAndSave()
    {
        yield return new WaitForEndOfFrame();
        ApplySettings();

        SaveSettingsValues();
        SaveSystem.SaveGame();

        RefreshApplyButton();

    }

    private void ApplySettings()
    {
        
        // The resolution is set only when resolution or screen mode changed. The language is
        // applied every time.
        if (resolutionsIndex != SaveSystem.GetResulationSetting() || screenModesIndex != SaveSystem.GetScreenModeSetting())
        {
            Screen.SetResolution(resolutions[resolutionsIndex].width, resolutions[resolutionsIndex].height, screenModesList[screenModesIndex].screenMode);
            resolutionText.text = resolutions[resolutionsIndex].width.ToString() + " X " + resolutions[resolutionsIndex].height.ToString();

        }
        Singleton<LocalizationSystem>.Instance.ChangeLanguage(languagesList[languageIndex].Language);
        screenModeText.text = Singleton<LocalizationSystem>.Instance.GetIDString(screenModesList[screenModesIndex].Text);
        languageText.text = Singleton<LocalizationSystem>.Instance.GetIDString(languagesList[languageIndex].Text);
    }
    public void LeftResolution()
    {
        // Resolution stops at both ends of the list. Screen mode and language wrap around instead.
        resolutionsIndex--;
        if (resolutionsIndex < 0)
        {
            resolutionsIndex = 0;
        }
        resolutionText.text = resolutions[resolutionsIndex].width.ToString() + " X " + resolutions[resolutionsIndex].height.ToString();
        RefreshApplyButton();
    }
    public void RightResolution()
    {
        resolutionsIndex++;
        if (resolutionsIndex > resolutions.Count - 1)
        {
            resolutionsIndex = resolutions.Count - 1;
        }
        resolutionText.text = resolutions[resolutionsIndex].width.ToString() + " X " + resolutions[resolutionsIndex].height.ToString();
        RefreshApplyButton();
    }
    public void LefScreenMode()
    {
        // This wraps around. With 3 modes, stepping left from index 0 gives index 2.
        screenModesIndex--;
        if (screenModesIndex < 0)
        {
            screenModesIndex = screenModesList.Count - 1;
        }
        screenModeText.text = Singleton<LocalizationSystem>.Instance.GetIDString(screenModesList[screenModesIndex].Text);
        RefreshApplyButton();
    }
    public void RighScreenMode()
    {
        screenModesIndex++;
        if (screenModesIndex > screenModesList.Count - 1)
        {
            screenModesIndex = 0;
        }
        screenModeText.text = Singleton<LocalizationSystem>.Instance.GetIDString(screenModesList[screenModesIndex].Text);
        RefreshApplyButton();
    }

    public void LeftLanguage()
    {
        languageIndex--;
        if (languageIndex < 0)
        {
            languageIndex = languagesList.Count - 1;
        }
        languageText.text = Singleton<LocalizationSystem>.Instance.GetIDString(languagesList[languageIndex].Text);
        RefreshApplyButton();
    }
    public void RightLanguage()
    {
        languageIndex++;
        if (languageIndex > languagesList.Count - 1)
        {
            languageIndex = 0;
        }
        languageText.text = Singleton<LocalizationSystem>.Instance.GetIDString(languagesList[languageIndex].Text);
        RefreshApplyButton();
    }

    /// <summary>
    /// Skip-boss is saved at once and is not part of IsSettingsValuesChanged, so it never enables
    /// Apply.
    /// </summary>
    public void ActivateSkipBoss()
    {
        isSkipBoss = true;
        activateSkipBossButton.SetActive(!isSkipBoss);
        deactivateSkipBossButton.SetActive(isSkipBoss);
        SaveSystem.SaveSkipBossSetting(isSkipBoss);
    }
    public void DeActivateSkipBoss()
    {
        isSkipBoss = false;
        activateSkipBossButton.SetActive(!isSkipBoss);
        deactivateSkipBossButton.SetActive(isSkipBoss);
        SaveSystem.SaveSkipBossSetting(isSkipBoss);
    }

    public void MasterAudioSliderChanged()
    {
        // The value goes to the audio controller straight away, without waiting for Apply.
        AudioSlidersController.SetMasterSlider(MasterAudioSlider.value);
        Singleton<AudioSlidersController>.Instance.OnSlidersChange();

    }
    public void MusicAudioSliderChanged()
    {
        AudioSlidersController.SetMusicSlider(MusicAudioSlider.value);

        Singleton<AudioSlidersController>.Instance.OnSlidersChange();
    }
    public void SFXAudioSliderChanged()
    {
        AudioSlidersController.SetSFXSlider(SFXAudioSlider.value);

        Singleton<AudioSlidersController>.Instance.OnSlidersChange();
    }

    public void RefreshApplyButton()
    {
        applyButton.interactable = IsSettingsValuesChanged();
    }
    public void ApplySettingsButton()
    {
        StartCoroutine(WaitAtLeastAFrameAndSave());
    }

    public void BackButton()
    {
        backButton.SetActive(false);
        backButton.GetComponent<Button>().interactable = false;
        // Reloading the stored values throws away staged choices that were not applied before the
        // game is saved.
        LoadSettingsValues();
        SaveSystem.SaveGame();
        SceneSingleton<MainMenuManager>.Instance.ShowMainMenu();
    }

    public void ResettButton()
    {
        ResetButton.GetComponent<Button>().interactable = false;
        // The reset button shrinks from 1 to 0, then the confirm button grows from 0 to 1. Both
        // tweens ignore time scale.
        TweenController.ScaleV3(ResetButton.transform, 1, 0, ignoreTimeScale: true, callback: () => TweenController.ScaleV3(ApplyResetButton.transform, 0, 1, ignoreTimeScale: true));

    }

    public void ApplyResettButton()
    {
        // Nothing happens unless the SaveSystem, ScenesManager and AnalyticsManager instances
        // exist. The reset event is sent only when an UpgradeTreeManager is in the scene.
        if (Singleton<SaveSystem>.Instance != null)
        {
            if (Singleton<ScenesManager>.Instance != null && Singleton<AnalyticsManager>.Instance != null)
            {
                if (FindObjectOfType<UpgradeTreeManager>() != null)
                {
                    Singleton<AnalyticsManager>.Instance.CallResetGameButtonEvent(FindObjectOfType<UpgradeTreeManager>().GetTreeNodesUnlockedCount());
                }
                SaveSystem.ResetGame();
                Singleton<ScenesManager>.Instance.GoToIntroScene();
            }
        }
    }


}

/// <summary>
/// This is declared in the global namespace, so here Resolution refers to this class rather than
/// UnityEngine.Resolution.
/// </summary>
[System.Serializable]
public class Resolution
{
    public int width;
    public int height;
}

[System.Serializable]
public class ScreenMode
{
    /// <summary>
    /// This is a localization ID that is passed to GetIDString, not text shown as is.
    /// </summary>
    public string Text;
    public FullScreenMode screenMode;
}

[System.Serializable]
public class LanguageOption
{
        public string Text;
        public Languages Language;
    }
