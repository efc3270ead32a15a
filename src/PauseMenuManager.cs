/*
 * Opens and closes the pause panel with scale and fade tweens. Opening loads the three volume
 * sliders from AudioSlidersController's stored values. Each slider handler stores its value and
 * raises OnSlidersChange so listeners can reapply volumes. Closing also saves the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuManager : MonoBehaviour
{

    // Instance Variables
    [SerializeField]
    private GameObject PauseButton;

    [SerializeField]
    private GameObject PausePanel;

    [SerializeField]
    private GameObject insidePausePanel;

    [SerializeField]
    private Image PauseBlackPanel;

    [Space]
    // Sliders
    [SerializeField]
    private Slider MasterAudioSlider;
    [SerializeField]
    private Slider MusicAudioSlider;
    [SerializeField]
    private Slider SFXAudioSlider;

    // Pause Menu UI
    public void ShowPauseUI() 

    {
        PausePanel.SetActive(true);

        // Sliders Values
        MasterAudioSlider.value = AudioSlidersController.GetMasterSlider();
        MusicAudioSlider.value = AudioSlidersController.GetMusicSlider();
        SFXAudioSlider.value = AudioSlidersController.GetSFXSlider();


        // An older hide tween is killed first, because its completion would otherwise deactivate
        // PausePanel just after it reopened.
        TweenController.KillTweens(insidePausePanel.transform);
        TweenController.ScaleV3(insidePausePanel.transform, 0, 0.75f, TweenDuration.Very_Short);

        TweenController.KillTweens(PauseBlackPanel.transform);
        ImageSystem.Alphalizer(PauseBlackPanel, 0.75f, TweenDuration.Very_Short);

    }

    public void HidePauseUI() 
    {
        TweenController.KillTweens(insidePausePanel.transform);
        // The panel is deactivated only when the shrink finishes, so it stays visible while it
        // animates out.
        TweenController.ScaleV3(insidePausePanel.transform, 0.75f, 0, TweenDuration.Very_Short, true, () =>
        {
            PausePanel.SetActive(false);
        });

        TweenController.KillTweens(PauseBlackPanel.transform);
        ImageSystem.Alphalizer(PauseBlackPanel, 0, TweenDuration.Very_Short);

        // Saving on every close persists any volume changes made while paused.
        SaveSystem.SaveGame();
    }

    // Pause Button
    public void SetPauseButtonStat(bool flag) 
    {
        PauseButton.SetActive(flag);
    }


    // Slider Updators
    public void MasterAudioSliderChanged() 
    {
        AudioSlidersController.SetMasterSlider(MasterAudioSlider.value);
        // The stored value is set before the event fires, so listeners read the new value.
        Singleton<AudioSlidersController>.Instance.OnSlidersChange.Invoke();
    }

    public void MusicAudioSliderChanged()
    {
        AudioSlidersController.SetMusicSlider(MusicAudioSlider.value);
        Singleton<AudioSlidersController>.Instance.OnSlidersChange.Invoke();
    }

    public void SFXAudioSliderChanged()
    {

        AudioSlidersController.SetSFXSlider(SFXAudioSlider.value);
        Singleton<AudioSlidersController>.Instance.OnSlidersChange.Invoke();
    }


}
