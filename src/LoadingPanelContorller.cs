/*
 * Runs a loading screen in two phases. StartLoading shows a random tip and starts a coroutine that
 * cycles dots after the loading label. EndLoading stops that coroutine, swaps the label for a
 * press-any-key prompt and clears isLoading. From then on, any key except the move-right key fades
 * the canvas group out. The fade then deactivates the panel and tells the GameManager that loading
 * has ended. The move-right key advances the tip in both phases.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class LoadingPanelContorller : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    /// <summary>
    /// Starts true so that no key dismisses the screen until EndLoading clears it.
    /// DisableLoadingScreen sets it true again, so further key presses during the fade start no
    /// second fade.
    /// </summary>
    bool isLoading = true;

    [Space]
    [Header("Tips")]
    [SerializeField] private List<TipObject> tipsList;
    int tipIndex;
    [SerializeField] private TextMeshProUGUI tipsPressKeyText;
    [SerializeField] private TextMeshProUGUI tipsText;
    [SerializeField] private PanelVideoPlayer panelVideoPlayer;

    [Space]
    [Header("Loading")]
    [SerializeField] private TextMeshProUGUI loadingText;
    [SerializeField] private Image loadingPanel;
    int dotCount;
    int maxDotCount = 3;

    private void Update()
    {
        if (Input.GetKeyDown(Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveRight)))
        {
            NextTip();
        }
        // The tip key is excluded so that pressing it to browse tips after loading does not also
        // dismiss the screen.
        if (!isLoading && Input.anyKeyDown && !Input.GetKeyDown(Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveRight)))
        {
            DisableLoadingScreen();
        }
    }

    public void StartLoading()
    {
        SetUpTips();
        isLoading = true;
        StartCoroutine(AnimateText());
        TweenController.KillTweens(loadingText.transform);
        TweenController.ScaleV3(loadingText.transform, 0, 1, TweenDuration.Very_Short);
    }

    public void EndLoading()
    {
        // Stops AnimateText; if it kept running, it would overwrite the prompt text on its next
        // tick.
        base.StopAllCoroutines();
        loadingText.text = Singleton<LocalizationSystem>.Instance.GetIDString("Loading_PressAnyKey");
        isLoading = false;
    }

    public void DisableLoadingScreen()
    {
        isLoading = true;
        TweenController.DOFloat(1, 0, TweenDuration.Super_Short, (alpha) => { canvasGroup.alpha = alpha; }, true, DisablePanel);
    }

    public void DisablePanel()
    {
        this.gameObject.SetActive(false);
        SceneSingleton<GameManager>.Instance.EndLoading();
    }

    void SetUpTips()
    {
        string pressText = Singleton<LocalizationSystem>.Instance.GetIDString("Loading_NextTip");
        tipsPressKeyText.text = string.Format(pressText, " <b> " + Singleton<InputDataStore>.Instance.GetKeyCode(InputTypes.MoveRight).ToString() + " </b>");
        // Int Range excludes the maximum, so the start index lies in 0..Count-1. tipsList needs at
        // least one entry because NextTip indexes it directly.
        tipIndex = UnityEngine.Random.Range(0, tipsList.Count);
        NextTip();
    }

    void NextTip()
    {
        tipsText.text = tipsList[tipIndex].GetTipText();
        if(tipsList[tipIndex].tipVideoClip != null)
        {
            panelVideoPlayer.gameObject.SetActive(true);
            panelVideoPlayer.SetVideo(tipsList[tipIndex].tipVideoClip);
        }
        else
        {
            panelVideoPlayer.gameObject.SetActive(false);
        }
        // The index moves on after display, so it always names the next tip to show. With 3 tips,
        // showing tip 2 wraps the index to 0.
        tipIndex++;
        if (tipIndex >= tipsList.Count)
        {
            tipIndex = 0;
        }
    }

    IEnumerator AnimateText()
    {
        dotCount = 0;
        // Realtime waits keep the dots moving while Time.timeScale is 0. One wait object is made
        // and reused on every tick.
        var delay = new WaitForSecondsRealtime(0.25f);
        while (true)
        {
            // The label is rebuilt from the base string on each tick, so the dots never pile up.
            loadingText.text = Singleton<LocalizationSystem>.Instance.GetIDString("InGame_Loading");
            // With maxDotCount 3, dotCount runs 1, 2, 3, 0, 1 and so on, so the label shows one,
            // two, three and then no dots.
            dotCount += 1;
            if (dotCount > maxDotCount)
            {
                dotCount = 0;
            }
            for (int i = 0; i < dotCount; i++)
            {
                loadingText.text += ".";
            }
            yield return delay;
        }
    }
}
