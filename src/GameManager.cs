/*
 * Controls a single run from loading to game over. Start shows the loading panel, disables input
 * and movement, and after one second LoadGameScripts prepares mission, player and reward data with
 * AI and time paused. EndLoading then resumes time, and StartGameScripts starts the clocks, AI
 * spawners, tutorial and mission mode. EndGame reverses this and saves results. Pause and build
 * mode both pause time through TimeScaleManager and check each other's state, and isGameManagerOn
 * limits both to a running game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : SceneSingleton<GameManager>
{
    
    PauseMenuManager pauseMenuManager;
    GameMissionManager gameMissionManager;

    /// <summary>
    /// True only from StartGameScripts until EndGame. PauseKeyPressed, OpenBuildMode and the focus
    /// pause all check it.
    /// </summary>
    private bool isGameManagerOn;
    /// <summary>
    /// Counts active bosses so spawners and music return to normal only when the last boss leaves.
    /// </summary>
    private int bossesActivated;
    /// <summary>
    /// Marks a pause opened by the pause menu, as opposed to time paused by build mode or loading.
    /// </summary>
    private bool isPaused;
    private bool isBuilding;
    private bool isCameraTargeting;
    private void Start()
    {

        Singleton<TimeScaleManager>.Instance.StartGame();

        pauseMenuManager = FindObjectOfType<PauseMenuManager>();
        gameMissionManager = SceneSingleton<GameMissionManager>.Instance;

        // The first search includes inactive objects so the panel can be activated, and the second
        // search finds it once it is active.
        FindObjectOfType<LoadingPanelContorller>(true).gameObject.SetActive(true);
        FindObjectOfType<LoadingPanelContorller>().StartLoading();

        SceneSingleton<InputManager>.Instance.isEnabled = false;
        SceneSingleton<PlayerMovement>.Instance.isMoving = false;

        isGameManagerOn =  false;

        Singleton<BackgroundAudioManager>.Instance.PlayBackgroundAudio(Singleton<AudioDataStore>.Instance.InGameAudioClipsList,true);        
        // LoadGameScripts runs one second later, while input and movement stay disabled.
        Invoke(nameof(LoadGameScripts), 1);
    }

    private void LoadGameScripts(){
        // Mission data loads first because it sets up the AI configuration, map nodes and mission
        // mode that the later steps use.
        gameMissionManager.LoadMissionData();
        SceneSingleton<BackgroundColorChanger>.Instance.SetBackgroundColor();
        Singleton<GameAchievementsManager>.Instance?.ResetStats();
        Singleton<AudioManager>.Instance.Reset(SceneSingleton<PlayerManager>.Instance.GetPlayerTransform());

        Singleton<RewardDataStore>.Instance.BuildRewardPacksList();
        Singleton<PlayerDataStore>.Instance.ResetPlayerDataStore();

        SceneSingleton<PlayerManager>.Instance.Reset();
        // AI and time are held paused until EndLoading starts the run.
        PauseAI();

        SceneSingleton<RatingSystemManager>.Instance.RefreshSystem();        
        Singleton<TimeScaleManager>.Instance.PauseGame();

        FindObjectOfType<LoadingPanelContorller>().EndLoading();
    }

    public void EndLoading(){
        
        Singleton<TimeScaleManager>.Instance.StartGame();
        StartGameScripts();
    }
    private void StartGameScripts(){

        //Start Timer
        float timer = SceneSingleton<GameMissionManager>.Instance.GetGameTimeSec();
        // The same mission length in seconds drives the heat clock, which ticks GameTimeManager,
        // and the background color change.
        SceneSingleton<GameHeatManager>.Instance.StartTimer(timer);
        SceneSingleton<GameTimeManager>.Instance.StartTimer();
        SceneSingleton<BackgroundColorChanger>.Instance.StartBackgroundColorChange(timer);
        TweenController.DelayedCall(2,()=>{
            SceneSingleton<TutorialMenuController>.Instance.StartTutorial();
        }, false);          

        SceneSingleton<InputManager>.Instance.isEnabled = true;
        SceneSingleton<PlayerMovement>.Instance.isMoving = true;

        isGameManagerOn =  true;
        StartAI();
        gameMissionManager.StartMissionMode();
    }

    public void EndGame(bool isPlayerWon)
    {
        // end MissionUI
        SceneSingleton<GameMissionManager>.Instance.EndMissionMode(isPlayerWon);
        // Closing build mode first also unpauses time and restores the build-mode UI before input
        // is switched off.
        CloseBuildMode();

        // disable Input
        SceneSingleton<InputManager>.Instance.isEnabled = false;
        SceneSingleton<PlayerMovement>.Instance.isMoving = false;

        // Clearing this flag blocks pause, focus pause and build mode from here on.
        isGameManagerOn = false;

        EndGameScripts(isPlayerWon);

        // Game over UI and TimeScaleManager.EndGame follow one second after the end.
        TweenController.DelayedCall(1,()=>{
             // game over UI
             FindObjectOfType<GameOverMenuManager>().ShowGameOverUI(isPlayerWon);        
             Singleton<TimeScaleManager>.Instance.EndGame();
        },true);       
       
    }

    private void EndGameScripts(bool playerWon){

        SceneSingleton<GameTimeManager>.Instance.StopTimer();

        //Stop AI
        PauseAI();

        //Cursor
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal,0);

        // zoom out camera
        SceneSingleton<CameraManager>.Instance.GameOverZoomOut();

        // calculate and save prises
        SceneSingleton<RatingSystemManager>.Instance.CalculateScoreRatings(playerWon);
        // Meta points are read only after CalculateScoreRatings has computed the ratings for this
        // result.
        Singleton<MetaEconomySystem>.Instance.ModifyMetaPoints(SceneSingleton<RatingSystemManager>.Instance.GetWonMetaPoints());

        Singleton<AnalyticsManager>.Instance?.SendRunCompletedAnalytics(playerWon);
        Singleton<GameAchievementsManager>.Instance?.SaveStats();
        SaveSystem.SaveGame();

        // Save score;
        if(playerWon || SceneSingleton<GameMissionManager>.Instance.IsMissionEndless()){
            if(SceneSingleton<GameMissionManager>.Instance.IsMissionHard()){                           
                Singleton<GameLeaderboardManager>.Instance?.UploadScore(SceneSingleton<GameMissionManager>.Instance.currentMission.MissionLeaderBoardName,SceneSingleton<RatingSystemManager>.Instance.GetTotalScore());
            }
        }
    }

    // Boss Activator
    public void ActivateBoss(){
        // Spawners receive BossActivated on every call, even when a boss is already active.
        bossesActivated ++;

        Singleton<BackgroundAudioManager>.Instance.PlayBackgroundAudio(Singleton<AudioDataStore>.Instance.InGameBossAudioClipsList,true);

        SpawnersAcitvateBoss();

    }
    public void DectivateBoss(){
        bossesActivated --;
        // For example, with two bosses active the first deactivation leaves 1 and changes nothing,
        // and the second reaches 0 and restores the spawners and normal music.
        if(bossesActivated == 0){
            SpawnersDeacitvateBoss();

            Singleton<BackgroundAudioManager>.Instance.PlayBackgroundAudio(Singleton<AudioDataStore>.Instance.InGameAudioClipsList,true);
        }
    }

    // Spawner Controller
    public void BossWaveDestroyed(){
        PauseAI();
        // StartAI runs again after the post-boss pause length, in seconds, from AIDataStore.
        Invoke(nameof(StartAI),Singleton<AIDataStore>.Instance.GetSpawningPauseAfterBoss());
    }

    private void StartAI(){
        SceneSingleton<AIWaveSpawner>.Instance.ResumeSpawner();
        SceneSingleton<AIPatrolSpawner>.Instance.ResumeSpawner();
        SceneSingleton<AISwarmingSpawner>.Instance.ResumeSpawner();
    }

    private void PauseAI(){
        SceneSingleton<AIWaveSpawner>.Instance.PauseSpawner();
        SceneSingleton<AIPatrolSpawner>.Instance.PauseSpawner();
        SceneSingleton<AISwarmingSpawner>.Instance.PauseSpawner();
    }

    private void SpawnersAcitvateBoss(){
        SceneSingleton<AIWaveSpawner>.Instance.BossActivated();
        SceneSingleton<AIPatrolSpawner>.Instance.BossActivated();
        SceneSingleton<AISwarmingSpawner>.Instance.BossActivated();
    }

    private void SpawnersDeacitvateBoss(){
        SceneSingleton<AIWaveSpawner>.Instance.BossDectivated();
        SceneSingleton<AIPatrolSpawner>.Instance.BossDectivated();
        SceneSingleton<AISwarmingSpawner>.Instance.BossDectivated();
    }


    /// <param name="pauseMenu">True if called from PauseMenu</param>
    public void RestartGame(bool pauseMenu = false)
    {
        // calculate and save prises
        SceneSingleton<RatingSystemManager>.Instance.CalculateScoreRatings(false);
        
        if(pauseMenu) Singleton<AnalyticsManager>.Instance?.SendRunRestartAnalytics();

        Singleton<ScenesManager>.Instance.GoToGameScene();
    }

    public void GoToLab(){
        // GoToLab stores 1 and GoToMainMenu stores 0 in the same PlayerPrefs key before loading
        // the main menu scene.
        PlayerPrefs.SetInt("GoToLab",1);
        Singleton<ScenesManager>.Instance.GoToMainMenuScene();
    }
    public void GoToMainMenu(){
        if(Singleton<GameLeaderboardManager>.Instance != null){
            Singleton<GameLeaderboardManager>.Instance.LoadAllLeaderboards();
       }
       PlayerPrefs.SetInt("GoToLab",0);
       Singleton<ScenesManager>.Instance.GoToMainMenuScene();
    }

    public void PauseKeyPressed(){
        if(!isGameManagerOn)return;
        // When time is paused by build mode, unPauseGame returns because isPaused is false, so the
        // pause key does nothing there.
        if(Singleton<TimeScaleManager>.Instance.IsPaused()) unPauseGame();
        else PauseGame();
    }

    public void PauseGame(){
        // Both checks are needed. Time already paused by build mode blocks the menu, and isPaused
        // blocks a second open.
        if(Singleton<TimeScaleManager>.Instance.IsPaused())return;
        if(isPaused) return;
        isPaused = true;

        pauseMenuManager.ShowPauseUI();
        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal,0);

        Singleton<TimeScaleManager>.Instance.PauseGame();
        SceneSingleton<InputManager>.Instance.isEnabled = false;

        SceneSingleton<GameTimeManager>.Instance.PauseTimer();
    }

    public void unPauseGame(){
        if(!Singleton<TimeScaleManager>.Instance.IsPaused())return;
        if(!isPaused) return;
        isPaused = false;

        pauseMenuManager.HidePauseUI();
        // The turret manager sets the gameplay cursor again after it was set to Normal on pause.
        SceneSingleton<PlayerTurretManager>.Instance.SetCurser();

        Singleton<TimeScaleManager>.Instance.UnpauseGame();
        SceneSingleton<InputManager>.Instance.isEnabled = true;


        SceneSingleton<GameTimeManager>.Instance.ResumeTimer();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing window focus during a running game opens the pause menu.
        if(!hasFocus && isGameManagerOn){
            PauseGame();
        }
    }


    #region "BUILD MODE"
    private void Update() {
        // Each frame during build mode, the mode closes itself once both the building manager and
        // the reward system allow it.
        if(isBuilding && CanEndBuildMode()){
            CloseBuildMode();
        }
    }

    public void IsCameraTargeting(bool isCameraTargeting){
        this.isCameraTargeting = isCameraTargeting;
    }

    bool CanEndBuildMode(){
        return SceneSingleton<PlayerBuildingManager>.Instance.CanEndBuildMode()  && SceneSingleton<RewardSystemManager>.Instance.CanEndBuildMode();
    }

    public bool IsBuildingMode(){
        return isBuilding;
    }

    public void OpenBuildMode(){
        if(!isGameManagerOn)return;
        // While the camera is targeting, set through IsCameraTargeting, build mode cannot open.
        if(isCameraTargeting) return;
        if(isBuilding)return;

        // pause game
        isBuilding = true;
        // Build mode pauses time itself, which is why PauseGame refuses to open while it is
        // active.
        Singleton<TimeScaleManager>.Instance.PauseGame();

        SceneSingleton<PlayerCoresManager>.Instance.EnterBuildMode();
        SceneSingleton<CameraManager>.Instance.SetRadarMode(false);
        SceneSingleton<CameraManager>.Instance.SetBuildingMode(true);        
                
        // The pause button is disabled for as long as build mode is open.
        pauseMenuManager.SetPauseButtonStat(false);
        
        // Show Reward Selection Panel
        SceneSingleton<RewardSystemManager>.Instance.ActivateNextRewardPack();   
        SetPlayerStatsUIState(true);
    }

    public void CloseBuildMode(){
        // Returns if build mode is not open, so EndGame can call this at any time.
        if(!isBuilding)return;
        
        isBuilding = false;

        Singleton<TimeScaleManager>.Instance.UnpauseGame();
        SceneSingleton<CameraManager>.Instance.SetBuildingMode(false);
        
        pauseMenuManager.SetPauseButtonStat(true);

        SceneSingleton<PlayerTurretManager>.Instance.SetCurser();

        SceneSingleton<PlayerCoresManager>.Instance.ExitBuildMode();
        SetPlayerStatsUIState(false);
        SceneSingleton<InputManager>.Instance.EndBuildMode();
    }

    private void SetPlayerStatsUIState(bool isShown){
        SceneSingleton<PlayerDronesManager>.Instance.SetUIState(isShown);
        SceneSingleton<PlayerCoresManager>.Instance.SetUIState(isShown);
        SceneSingleton<PlayerStatsUIController>.Instance.SetUIState(isShown);
    }

    public bool CanOpenBuildMode(){
        // True only when input is enabled, no build is open and time is not paused. It does not
        // check camera targeting, which OpenBuildMode does.
        return SceneSingleton<InputManager>.Instance.isEnabled && !isBuilding && !Singleton<TimeScaleManager>.Instance.IsPaused();
    }
    #endregion 
}
