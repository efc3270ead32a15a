/*
 * Shows short tutorial popups during play. Start hides them all. StartTutorial shows move and
 * shoot at once and queues radar on a delayed call, while the other popups wait for outside
 * callers. Each popup scales in, stays for tutorialOnScreenDuration, scales out and deactivates.
 * Showing is blocked by the PlayerPrefs DisableTutorial flag, by the popup already being active,
 * or by a per-key FBPP counter once it exceeds tutorialShowCount.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialMenuController : SceneSingleton<TutorialMenuController>
{
    [SerializeField] int tutorialShowCount = 2;
    [SerializeField] int tutorialOnScreenDuration = 2;
    [SerializeField] TweenDuration tutorialTweenDuration = TweenDuration.Very_Short;

    [Space]
    [SerializeField] GameObject moveTutorial;
    [SerializeField] GameObject shootTutorial;
    [SerializeField] GameObject boostTutorial;
    [SerializeField] GameObject radarTutorial;
    [SerializeField] GameObject buildTutorial;
    [SerializeField] GameObject runTutorial;

    // Start is called before the first frame update
    void Start()
    {
        moveTutorial.SetActive(false);
        shootTutorial.SetActive(false);
        boostTutorial.SetActive(false);
        radarTutorial.SetActive(false);
        buildTutorial.SetActive(false);
        runTutorial.SetActive(false);
    }
    private bool IsTutorialDisabled()
    {
        // Only a stored 1 disables tutorials; a missing key counts as 0.
        return PlayerPrefs.GetInt("DisableTutorial", 0) == 1;
    }

    public void StartTutorial() 
    {
        if (IsTutorialDisabled()) { return; }

        ShowMoveTutorial();
        ShowShootTutorial();

        TweenController.DelayedCall(20, () => { ShowRadarTutorial(); }, false);
    }

    public void ShowMoveTutorial()
    {
        AnimateTutoiral(moveTutorial, "MoveTutorial");
    }

    public void ShowShootTutorial()
    {
        AnimateTutoiral(shootTutorial, "ShootTutorial");
    }

    public void ShowBuildTutorial()
    {
        AnimateTutoiral(buildTutorial, "BuildTutorial");
    }

    public void ShowBoostTutorial()
    {
        AnimateTutoiral(boostTutorial, "BoostTutorial");
    }

    public void ShowRadarTutorial()
    {
        AnimateTutoiral(radarTutorial, "RadarTutorial");
    }

    public void ShowRunTutorial()
    {
        AnimateTutoiral(runTutorial, "RunTutorial");
    }

    void AnimateTutoiral(GameObject tutorialObject, string tutorialKey)
    {
        if (IsTutorialDisabled()) { return; }
        // An active popup is not restarted, and this check comes before the counter, so the call
        // is not counted.
        if (tutorialObject.activeInHierarchy) { return; }
        if (!CanShowTutorial(tutorialKey)) { return; }
        tutorialObject.SetActive(true);
        // The hide step is chained into the show tween's completion, so the on-screen wait starts
        // only once it is fully shown.
        TweenController.ScaleV3(tutorialObject.transform, 0, 1, tutorialTweenDuration, true, () =>
        {
            TweenController.DelayedCall(tutorialOnScreenDuration, () =>
            {
                TweenController.ScaleV3(tutorialObject.transform, 1, 0, tutorialTweenDuration, true, () => { tutorialObject.SetActive(false); });
            }, true);
        });
    }

    bool CanShowTutorial(string tutorialKey)
    {
        // Each attempt that gets this far is counted, even past the limit. With tutorialShowCount
        // 2, the third attempt stores 3 and returns false.
        int count = FBPP.GetInt(tutorialKey, 0);
        count += 1;
        FBPP.SetInt(tutorialKey, count);
        return count <= tutorialShowCount;
    }
}
