/*
 * On Awake, runs first-launch setup once per game version, or on every launch for Alpha. It also
 * turns on the demo manager for Demo builds, grants meta points on Alpha launches and sets every
 * Steam object active to match enableSteam. The GetSteam...Ready methods overwrite the version,
 * platform and Steam flag that Awake and the getters read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the build's version and platform,
/// runs the first-launch setup and toggles the Steam objects
/// </summary>
public class GameBuildManager : Singleton<GameBuildManager>
{
    [SerializeField] private GameVersion gameVersion;
    [Space][SerializeField] private Platform platform;
    [SerializeField] private FullScreenMode screenMode;
    [Space][SerializeField] private int resolutionHeight = 1060;
    [SerializeField] private int resolutionWidth = 1920;
    [Space][SerializeField] private bool enableSteam;
    [SerializeField] private List<GameObject> steamObjects;
    public GameVersion GetGameVersion()
    {
        return gameVersion;
    }
    public Platform GetPlatform()
    {
        return platform;
    }
    protected override void Awake()
    {
        base.Awake();
        // The PlayerPrefs key includes the version name, so each version keeps its own first-run
        // flag. Alpha skips the check and runs the setup every launch.
        if(PlayerPrefs.GetInt("FirstTime" + gameVersion.ToString(),0) == 0 || gameVersion == GameVersion.Alpha)
        {
            FirstRunGame();
            // The flag is set only after the setup call returns.
            PlayerPrefs.SetInt("FirstTime" + gameVersion.ToString(), 1);
        }
        if(gameVersion == GameVersion.Demo)
        {
            DemoBuildManager.Instance.StartDemo();
        }
        if(gameVersion == GameVersion.Alpha)
        {
            // Runs on every Alpha launch, not only the first.
            SaveSystem.SaveMetaPoints(10000);
        }
        foreach(GameObject steamObject in steamObjects)
        {
            // Each listed object's active state follows enableSteam, in both directions.
            steamObject.SetActive(enableSteam);
        }
    }
    public void FirstRunGame()
    {
        AnalyticsManager.Instance.CallUserRegisterEvent(gameVersion, platform);
        // Defaults are written only when no save file exists, so an existing save keeps its
        // settings. Setting values 2 and 0 are stored, and the serialized resolution and screen
        // mode are applied.
        if(!SaveSystem.IsSaveFileAvilable())
        {
            SaveSystem.ResetGame();
            SaveSystem.SaveResulationSetting(2);
            SaveSystem.SaveScreenModeSetting(0);
            Screen.SetResolution(resolutionWidth, resolutionHeight, screenMode);
        }
    }
    public void GetSteamDemoReady()
    {
        Debug.Log("GetSteamDemoReady");
        gameVersion = GameVersion.Demo;
        platform = Platform.Steam;
        enableSteam = false;
    }
    public void GetSteamFullGameReady()
    {
        Debug.Log("GetSteamFullGameReady");
        gameVersion = GameVersion.FullGame;
        platform = Platform.Steam;
        enableSteam = true;
    }
    public void GetSteamBetaReady()
    {
        Debug.Log("GetSteamBetaReady");
        gameVersion = GameVersion.Beta;
        platform = Platform.Steam;
        enableSteam = true;
    }
    public bool IsSteamBeta()
    {
        return gameVersion == GameVersion.Beta;
    }
}
