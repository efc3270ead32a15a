/*
 * Shows scraps toward the next level on a slider. The slider listens to OnScrapChange while
 * enabled, and SetMaxXP sets the level threshold as its maximum.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameEconomyUISystem : MonoBehaviour
{
    [SerializeField] private Slider XPSlider;

    private void OnEnable()
    {
        SceneSingleton<InGameEconomySystem>.Instance.OnScrapChange += UpdateXP;
    }

    private void OnDisable()
    {
        // The economy may already be gone during scene teardown, so unsubscribing is guarded.
        if (SceneSingleton<InGameEconomySystem>.Instance != null)
        {
            SceneSingleton<InGameEconomySystem>.Instance.OnScrapChange -= UpdateXP;
        }
    }

    public void SetMaxXP(int XP)
    {
        XPSlider.maxValue = XP;
    }

    public void UpdateXP(int XP)
    {
        TweenController.KillTweens(transform);

        // A rising value animates from the current position. A lower value, such as the remainder
        // after a level-up, animates up from 0. For example, 9 followed by 3 fills the slider from
        // 0 to 3.
        if (XP > XPSlider.value)
        {
            TweenController.DOFloat(XPSlider.value, XP, TweenDuration.Medium, floatValue =>
            {
                XPSlider.value = floatValue;
            });
        }
        else
        {
            TweenController.DOFloat(0, XP, TweenDuration.Medium, floatValue =>
            {
                XPSlider.value = floatValue;
            });
        }
    }
}
