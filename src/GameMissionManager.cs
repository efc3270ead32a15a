/*
 * Loads the selected mission, objective and difficulty from MissionDataStore and sets up the
 * mission HUD to match. It instantiates the objective's prefab, whose IMissionModeManager
 * component does the mode-specific work. GameManager calls LoadMissionData during loading,
 * StartMissionMode when play begins and EndMissionMode at the end, and other systems read mission
 * settings through the getters.
 */
using DG.Tweening;
using UnityEngine;

public class GameMissionManager : SceneSingleton<GameMissionManager>
{   
    private MissionDataStore missionDataStore;

    /// <summary>
    /// These are filled only by LoadMissionData, so the getters that read them depend on it having
    /// run.
    /// </summary>
    [HideInInspector] public Mission currentMission;
    [HideInInspector] public Difficulty currentMissionDifficulty;
    [HideInInspector] public MissionObjective currentMissionObjective;
    [HideInInspector] public float gameTime;
    
    [Space,Header("Game Mission UI")]
    [SerializeField] private GameObject GameMissionTimerPanel;

    [SerializeField] private GameObject gameTimer;
    [SerializeField] private GameObject gameDistanceCounter;
    [SerializeField] private GameObject gameBossTimer;
    
    [SerializeField] private GameObject fullBarBackground;
    [SerializeField] private GameObject timerBackground;

    /// <summary>
    /// Copied from the mission and read by GameTimeManager.StartTimer to choose between counting
    /// down and counting up.
    /// </summary>
    [HideInInspector] public bool isCountingDown;
    [HideInInspector] public bool hasTimer;

   /// <summary>
   /// modes manager
   /// </summary>
   private IMissionModeManager iMissionModeManager;

   /// <summary>
   /// Both stay at 1 until LoadMissionData copies them from the mission difficulty.
   /// </summary>
   [HideInInspector] public float enemiesDamageModifier = 1;
    [HideInInspector] public float enemiesHealthModifier = 1;
    private GameHeatManager gameHeatManager;


    public void LoadMissionData(){
        // The timer panel stays hidden until StartMissionMode.
        GameMissionTimerPanel.SetActive(false);
        
        gameHeatManager = SceneSingleton<GameHeatManager>.Instance;
        
        missionDataStore = Singleton<MissionDataStore>.Instance;
        currentMission = missionDataStore.GetCurrentMission();
        currentMissionObjective = missionDataStore.GetCurrentMissionObjective();
        currentMissionDifficulty = missionDataStore.GetCurrentMissionDifficulty();
        enemiesDamageModifier = currentMissionDifficulty.enemiesDamageModifier;
        enemiesHealthModifier = currentMissionDifficulty.enemiesHealthModifier;

        gameTimer.SetActive(currentMission.hasTimer);
        isCountingDown = currentMission.isTimerCountingDown;
        gameDistanceCounter.SetActive(currentMission.hasDistanceCounter);

        // Boss bars and the plain timer background are mutually exclusive, and the full-bar
        // background goes with the boss bars.
        gameBossTimer.SetActive(currentMission.hasBossBars);
        timerBackground.SetActive(!currentMission.hasBossBars);
        fullBarBackground.SetActive(currentMission.hasBossBars);



        // Build Mission Mode
       gameTime = currentMissionObjective.objectiveTime;     
       // The prefab is placed under this object and must carry an IMissionModeManager component.
       // SetUpMode runs before the AI configuration is applied.
       iMissionModeManager = Instantiate(currentMissionObjective.objectivePrefab,this.transform).GetComponent<IMissionModeManager>();
       iMissionModeManager.SetUpMode();                
       Singleton<AIDataStore>.Instance.SetUpMissionAIConfiguration(currentMissionObjective.objectiveAIConfiguration);
       // The objective's AI configuration goes to both AIDataStore and MapNodesManager.
       SceneSingleton<MapNodesManager>.Instance.Setup(currentMissionObjective.objectiveAIConfiguration);
    
        print($"currentMission: {currentMission}"+
        $"\ngameTime: {gameTime}"+
        $"\ncurrentMissionDifficulty: {currentMissionDifficulty.difficultyType}"+
        $"\nenemiesHealthModifier: {enemiesHealthModifier}"+
        $"\nenemiesDamageModifier: {enemiesDamageModifier}");
    }

    /// <summary>
    /// Called from game time manager when the countdown runs out
    /// </summary>
    public void MissionTimerRunOut(){
        // The run ends only on missions where running out of time ends the game, and the result
        // comes from isPlayerWinWhenTimerIsOver.
        if(currentMission.isTimeEndCondition){
            SceneSingleton<GameManager>.Instance.EndGame(currentMission.isPlayerWinWhenTimerIsOver);
         
        }
    }
    public void CalculateScoreRatings(bool isPlayerWon)
    {

        // A lost run adds neither rating, but an endless run, which only ends lost, still rates the
        // time survived through its bonus.
        if(!isPlayerWon && !currentMission.isEndless) return;

        // The completion rating needs both a win and a mission that can be completed. A lost
        // endless run skips this and only asks for the bonus.
        if(isPlayerWon   && currentMission.CanBeCompleted ){
            SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.MissionCompleted,iMissionModeManager.GetMissionCompletedRating());
        }

        int rating = iMissionModeManager.GetBonusRating(isPlayerWon);
        // A bonus of -1 means no bonus rating is added.
        if(rating != -1){
            SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.BonusRating,rating);
        }
    }


    public void StartMissionMode(){
        GameMissionTimerPanel.SetActive(true);
        iMissionModeManager.StartMode();
    }

    public void EndMissionMode(bool isPlayerWon){
        iMissionModeManager.EndMode(isPlayerWon);
       // save if player won
       if(isPlayerWon && currentMissionObjective.objectiveACHID !=""){
            Singleton<GameAchievementsManager>.Instance?.ActivateAchievement(currentMissionObjective.objectiveACHID);
       }
    }   


    public Transform GetMissionTarget()
    {
        return iMissionModeManager.GetModeTarget();
    }

    public float GetGameTimeSec(){
        // For example, an objectiveTime of 5 gives 300 seconds.
        return gameTime * 60;
    }
    
    /// <summary>
    /// Assigns the main arrow
    /// </summary>
    /// <param name="missionTargetTransform"></param>
    public void SetMissionMainArrow(Transform missionTargetTransform, Sprite iconSprite = null)
    {
        // With no icon passed, the mission's own arrow icon is used, and the color always comes
        // from the mission.
        if(iconSprite == null){
            SceneSingleton<PlayerArrowsManager>.Instance.SpawnMainArrow(missionTargetTransform, currentMission.MissionArrowIcon, currentMission.MissionArrowColor);
        }else{
            SceneSingleton<PlayerArrowsManager>.Instance.SpawnMainArrow(missionTargetTransform, iconSprite, currentMission.MissionArrowColor);
        }        
    }    

    public void SetMapIcon(SpriteRenderer spriteRenderer){
        spriteRenderer.sprite = currentMission.MissionArrowIcon;
        spriteRenderer.color = currentMission.MissionArrowColor;
    }

    public Sprite GetMapIconSprite(){
        return currentMission.MissionArrowIcon;
    }
    public Color GetMapIconColor(){
        return currentMission.MissionArrowColor;
    }

    public bool IsOffsetPlayer(){
        return currentMission.isOffsetPlayer;
    }
    public float GetCameraSizeOffset(){
        return currentMission.cameraTargetSizeOffset;
    }
    public float GetPlayerOffset(){
        return currentMission.playerYOffset;
    }

    public bool IsMissionEndless(){
        return currentMission.isEndless;
    }

    public float GetMissionEndlessSpeedHeat(){
        // Centered on the run's midpoint. It is -0.3 at 20% elapsed, 0 at half time, and keeps
        // growing past 0.5 once the run time is exceeded.
        return gameHeatManager.GetTimerHeatPercent() - 0.5f;
    }

    public bool IsMissionHard(){
        // Reads the difficulty set on the objective, not currentMissionDifficulty.
        return currentMissionObjective.missionDiffeculty == DifficultyTypes.Hard;
    }
}
