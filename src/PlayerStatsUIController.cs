/*
 * Shows the player's stored percentage bonuses as text on a panel that scales in and out. Start
 * hides the panel. Showing it refreshes the texts first and then scales it up. RefreshUI reads
 * seven values from PlayerDataStore and formats each through GetPercent.
 */
using TMPro;
using UnityEngine;

public class PlayerStatsUIController : SceneSingleton<PlayerStatsUIController> {
    [SerializeField]
    private TextMeshProUGUI shipSpeedText, shipBoostText, partDamageText, partRangeText, partRateText, partHealthText, hqDamageText;

    void Start() {
        // The panel starts hidden and is scaled in only when SetUIState(true) is called.
        SetUIState(false);
    }

    public void SetUIState(bool isShown) {
        if (isShown) {
            // The texts are refreshed before scaling in, so the panel never appears with old
            // values.
            RefreshUI();
            TweenController.ScaleV3(transform, 0, 1, TweenDuration.Very_Short, true);
        }
        else {
            TweenController.ScaleV3(transform, 1, 0, TweenDuration.Very_Short, true);
        }
    }

    public void RefreshUI() {
        shipSpeedText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetMainCoreSpeedPercent());
        shipBoostText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetMainCoreBoostPercent());
        partDamageText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetCoresDamagePercent());
        partRangeText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetCoresRangePercent());
        partRateText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetCoresRateOfFirePercent());
        partHealthText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetCoresHealthPercent());
        hqDamageText.text = GetPercent(Singleton<PlayerDataStore>.Instance.GetMainCoreDamagePercent());
    }

    public string GetPercent(float percent) {
        // The stored value is a fraction over the base 100%. For example, 0.257 becomes (int)25.7
        // = 25, then 125, shown as "+125%", and 0 shows "+100%".
        int result = (int)(percent * 100) + 100;
        if (result > 0) {
            return "+" + result + "%";
        }
        else {
            return "-" + result + "%";
        }
    }
}
