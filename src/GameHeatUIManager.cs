/*
 * Mirrors the game heat timer on a UI fill bar: ChangeHeat subscribes to the heat manager's event
 * in Awake and unsubscribes in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHeatUIManager : MonoBehaviour
{
    [SerializeField] Image heatBarsImage;

    void Awake()
    {
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += ChangeHeat;
        // Starts the bar empty before the first event arrives.
        ChangeHeat(0);
    }

    void OnDisable()
    {
        if (SceneSingleton<GameHeatManager>.Instance != null)
        {
            SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= ChangeHeat;
        }

    }

    public void ChangeHeat(float heatPercent)
    {
        // Only the top is clamped, so a value such as 1.3 shows as a full bar.
        if (heatPercent > 1)
        {
            heatPercent = 1;
        }
        heatBarsImage.fillAmount = heatPercent;
    }
}
