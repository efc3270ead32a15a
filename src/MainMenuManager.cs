/*
 * Sets up the main menu scene and handles its buttons. Awake unpauses time and starts menu music.
 * It then opens the upgrade tree or the main menu depending on the "GoToLab" preference, sets the
 * demo and beta labels, and refreshes the meta economy. Newsletter lines rotate every 3 seconds
 * via Invoke. The Esc key runs a single registered callback and then forgets it. The link buttons
 * log analytics where available before opening external pages.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : SceneSingleton<MainMenuManager>
{
    [SerializeField]
    private Vector3 mainMenuCamPos;

    [SerializeField]
    private GameObject demoTextObject;

    [SerializeField]
    private GameObject betaTextObject;

    [Space]
    [SerializeField]
    private List<GameObject> steamObjectsList;

    /// <summary>
    /// One-shot handler: each Esc press consumes it.
    /// </summary>
    Action OnEscKeyPressed;

    /// <summary>
    /// Starts at -1 so the first PlayNextNewsLetter shows entry 0.
    /// </summary>
    private int index = -1;

    [Space]
    [SerializeField]
    private List<string> NewsLetterIDsList;

    [SerializeField]
    private TextMeshProUGUI newsletterText;

    protected override void Awake()
    {
        base.Awake();
        TimeScaleManager.Instance.UnpauseGame();

        if (BackgroundAudioManager.Instance != null)
        {
            BackgroundAudioManager.Instance.PlayBackgroundAudio(AudioDataStore.Instance.MainMenuBackgroundAudioClipsList, true);
        }

        // When the "GoToLab" preference is 1 the upgrade tree opens instead of the menu; the
        // preference is not cleared here.
        if (PlayerPrefs.GetInt("GoToLab", 0) == 1)
        {
            FindObjectOfType<UpgradeTreeManager>().ShowTree();
        }
        else
        {
            ShowMainMenu();
        }

        if (DemoBuildManager.Instance != null)
        {
            demoTextObject.SetActive(DemoBuildManager.Instance.IsDemoEnabled());

            // Steam objects are shown exactly when the demo text is, both following IsDemoEnabled.
            foreach (GameObject obj in steamObjectsList)
            {
                obj.SetActive(DemoBuildManager.Instance.IsDemoEnabled());
            }
        }

        if (GameBuildManager.Instance != null)
        {
            betaTextObject.SetActive(GameBuildManager.Instance.IsSteamBeta());
        }

        MetaEconomySystem.Instance.RefreshMetaSystem();
    }


    private void Start()
    {
        AudioManager.Instance.ResetSources();
    }

    private void Update()
    {
        if (Input.GetKeyDown(InputDataStore.pauseBackKeyCode))
        {
            if (OnEscKeyPressed != null)
            {
                Action onEscKeyPressed = OnEscKeyPressed;
                // Cleared before invoking so the handler can register a new one without it being
                // wiped, and a single press never runs it twice.
                OnEscKeyPressed = null;
                onEscKeyPressed();
            }
        }
    }

    public void SetOnEscKeyPressed(Action OnEscKeyPressed)
    {
        // Needed because taking .Invoke of a null delegate throws NullReferenceException.
        if (OnEscKeyPressed == null)
        {
            this.OnEscKeyPressed = null;
            return;
        }
        this.OnEscKeyPressed = OnEscKeyPressed.Invoke;
    }

    public void ShowMainMenu()
    {
        MainMenuCameraManager.Instance.SetCamTargetPos(mainMenuCamPos);
        MainMenuCameraManager.Instance.SetCamTargetZoom();

        PlayNextNewsLetter();
    }

    public void ExitApplication()
    {
        SaveSystem.SaveGame();
        ScenesManager.ExitApplication();
    }



    public void PlayNextNewsLetter()
    {
        index++;
        // Wraps around: with three IDs the index goes 2, then 3 → 0; with an empty list it becomes
        // 0 and the indexing below throws.
        if (index >= NewsLetterIDsList.Count)
        {
            index = 0;
        }

        newsletterText.text = LocalizationSystem.Instance.GetIDString(NewsLetterIDsList[index]);

        ImageSystem.Alphalizer(newsletterText, 0, TweenDuration.Short,true);
        ImageSystem.Alphalizer(newsletterText, 1, TweenDuration.Short);

        // CancelInvoke drops every pending Invoke on this component, so a manual call restarts the
        // 3-second timer instead of starting a second loop.
        CancelInvoke();
        Invoke(nameof(PlayNextNewsLetter), 3f);
    }

    public void OpenWishListButton()
    {
        if (GameBuildManager.Instance != null)
        {
            AnalyticsManager.Instance?.CallWishListButtonPressedEvent();

            // The Steam and non-Steam links differ only in the source tag of the query.
            if (GameBuildManager.Instance.GetPlatform() == Platform.Steam)
            {
                GoToURL.Instance.GoToUrl("https://store.example/app/game?utm_source=SteamDemo");
            }
            else
            {
                GoToURL.Instance.GoToUrl("https://store.example/app/game?utm_source=ItchioPCDemo");
            }
            return;
        }
        //if null
        GoToURL.Instance.GoToUrl("https://store.example/app/game");

    }

    public void OpenDiscordButton()
    {
        // The analytics event is skipped when no AnalyticsManager exists, but the link still
        // opens.
        AnalyticsManager.Instance?.CallDiscordButtonPressedEvent();
        GoToURL.Instance.GoToUrl("https://chat.example/invite/community");
    }

    public void OpenNewsletter()
    {
        AnalyticsManager.Instance?.CallNewsletterButtonPressedEvent();
        GoToURL.Instance.GoToUrl("https://newsletter.example/profile/studio");
    }
}
