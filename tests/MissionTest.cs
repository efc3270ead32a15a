using System.Globalization;
using UnityEngine;

/// <summary>
/// What the tests of a mission share: the typed start of the demo's first mission, a pack opened, the
/// pointer on a ship cell in build mode, a reward taken from the open pack.
/// </summary>
public abstract class MissionTest : GameTest
{
    // From the intro to a started Survival mission (the demo's first).
    protected static readonly string[] Start = { "wait 8", "button PlayMenuButton", "wait 2", "button PlayButton", "wait 1.5", "key Space", "wait 0.5" };

    /// <summary>Scraps collected, as the scraper drones hand them on: the game's own call.</summary>
    protected static void Scraps(params int[] amounts)
    {
        foreach (int amount in amounts) SceneSingleton<InGameEconomySystem>.Instance.AddScraps(amount);
    }

    /// <summary>One level-up, so one queued pack, then the build key.</summary>
    protected void OpenPack()
    {
        Scraps(100);
        Play("key E", "wait 1");
    }

    protected static Vector3 Player => SceneSingleton<PlayerManager>.Instance.transform.position;
    protected static PlayerCoresManager Cores => SceneSingleton<PlayerCoresManager>.Instance;

    /// <summary>The pointer on ship cell (x, y) in build mode (camera on the ship, height 8).</summary>
    protected static string Cell(int x, int y) => string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", 960 + 67.5 * (x - 0.5), 540 + 67.5 * (y - 0.5));

    /// <summary>Picks a reward of the open pack as its card does: the cards hide, then the reward is activated.</summary>
    protected void Take(string reward)
    {
        Object.FindObjectOfType<RewardSystemUIManager>().HideUI();
        GameScenes.Data.RewardsByName[reward].ActivateReward();
        Play("wait 0.2");
    }
}
