/*
 * Shows the slider's value as a rounded percentage label, refreshed when the audio sliders
 * controller raises its change event while this component is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AudioUISlider : MonoBehaviour
{
  [SerializeField]
  private TextMeshProUGUI sliderPercent;

  [SerializeField]
  private Slider slider;

  private void OnEnable()
  {
    Singleton<AudioSlidersController>.Instance.OnSlidersChange += OnSliderChange;
  }

  private void OnDisable()
  {
    Singleton<AudioSlidersController>.Instance.OnSlidersChange -= OnSliderChange;
  }

  public void OnSliderChange()
  {
    // A slider value of 0.456 gives 45.6, which rounds to 46, so the label reads 46%.
    int Percent = Mathf.RoundToInt(slider.value * 100f);
    sliderPercent.text = Percent + "%";
  }
}
