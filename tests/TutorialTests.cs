using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial hints of a run as the start plays it (the demo build).
/// </summary>
public class TutorialTests : GameTest
{
    private static readonly string[] Hints = { "MoveTutorial", "ShootTutorial", "BoostTutorial", "RadarTutorial", "BuildTutorial", "RunTutorial" };
    private readonly Dictionary<string, int> shows = Hints.ToDictionary(x => x, x => 0);

    private readonly bool[] onScreen = new bool[Hints.Length];

    // Runs the lines, then the frames one by one, and counts each hint coming on screen.
    private void Watch(float seconds, params string[] lines)
    {
        Play(lines);
        Note();
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Play("wait 0.0166");
            Note();
        }
    }

    private void Note()
    {
        Transform hints = GameObject.Find("Tutorials").transform;
        for (int i = 0; i < Hints.Length; i++)
        {
            bool on = hints.Find(Hints[i]).gameObject.activeSelf;
            if (on && !onScreen[i]) shows[Hints[i]]++;
            onScreen[i] = on;
        }
    }

    private static int Count(string hint) => FBPP.GetInt(hint, 0);

    // As the game calls it when a fuel tank is added (no part is built here).
    private static void Boost() => SceneSingleton<TutorialMenuController>.Instance.ShowBoostTutorial();

    [Fact]
    public void EachHintShowsAtMostTwiceAndNoneOnceTheTutorialIsDisabled()
    {
        Boot("wait 8", "button PlayMenuButton", "wait 1", "button PlayButton", "wait 2", "key Space");

        // Move and shoot 2 s after the start; the end boss pan (run), a pack the drones bring (build), radar 20 s of game time after
        // the first hints (the pan pauses the game); boost as when a fuel tank is added (no part is built here).
        Watch(3);
        Assert.Contains("MoveTutorialText: ", ShowScreen());
        Boost();
        Watch(25.5f);
        Assert.All(Hints, x => Assert.True(shows[x] >= 1, x));

        // Two more runs: move and shoot show once more, then no more (the third try is still counted).
        Watch(3.5f, "key Escape", "button RestartButton", "wait 2", "key Space");
        Play("key Escape", "button RestartButton", "wait 2", "key Space");
        Boost();
        Watch(3.5f);
        Boost();
        Watch(3.5f);
        Assert.Equal(2, shows["MoveTutorial"]);
        Assert.Equal(2, shows["ShootTutorial"]);
        Assert.Equal(2, shows["BoostTutorial"]);
        Assert.Equal(3, Count("MoveTutorial"));
        Assert.All(Hints, x => Assert.InRange(shows[x], 1, 2));

        // Saving the controls turns the tutorial off: a fresh run shows nothing and counts nothing.
        var counts = Hints.ToDictionary(x => x, Count);
        var showsBefore = new Dictionary<string, int>(shows);
        Play("key Escape", "button MainMenuButton", "wait 3", "button OptionsButton", "wait 2", "button ControlsButton", "wait 1",
            "button ControlKey_Radar", "key R", "button ControlsApplyButton", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("DisableTutorial", 0));
        Play("key Escape", "wait 2", "key Escape", "wait 2", "button PlayMenuButton", "wait 1", "button PlayButton", "wait 2", "key Space");
        SceneSingleton<TutorialMenuController>.Instance.ShowRadarTutorial();
        Watch(3.5f);
        Assert.Equal(showsBefore, shows);
        Assert.Equal(counts, Hints.ToDictionary(x => x, Count));
        Assert.Empty(Host.Exceptions);
    }
}
