/*
 * Wraps a Slider that steps through integer choices, sending each new value to the callback given
 * to SetSlider and then asking the play UI to refresh its slider labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IntervalSliderController : MonoBehaviour
{
  private Slider slider;

  private Action<int> OnSliderChange;

  private void Awake()
  {
    slider = GetComponent<Slider>();
  }

  public void SetSlider(int valuesCount, int currentValue, Action<int> OnSliderChange)
  {
    slider.maxValue = valuesCount;
    slider.value = currentValue;

    this.OnSliderChange = OnSliderChange;
  }

  public void SliderChangedValue()
  {
    // The cast truncates, so 2.7 gives 2; before SetSlider runs there is no callback and only the
    // refresh happens.
    OnSliderChange?.Invoke((int)slider.value);
    SceneSingleton<PlayUIManager>.Instance.RefreshSlidersText();
  }
}
