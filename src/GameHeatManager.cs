/*
 * Runs the per-second run clock for the level. StartTimer sets the run length and starts a
 * coroutine that adds one second to currentGameTime each second. On each tick it pushes the new
 * time to GameTimeManager and raises OnHeatTimerChange with the elapsed fraction. Awake subscribes
 * AIDataStore.UpdateAIPools to that event and OnDisable removes it, so the AI pools follow the
 * heat percent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHeatManager : SceneSingleton<GameHeatManager>
{
    private float MaxHeat = 100;
    private float gameTime = 20;
    private float currentGameTime;
    /// <summary>
    /// Created once in Awake and reused on every loop of Timer.
    /// </summary>
    private WaitForSeconds oneSecdelay;
    private int updateTick = 5;
    private RatingSystemManager ratingSystemManager;
    private float highestHeat;
    private float currentHeat;

    public event Action<float> OnHeatTimerChange;
    public event Action OnPlayerHeatChange;

    /// <summary>
    /// MaxHeat is replaced by the value from AIDataStore.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        oneSecdelay = new WaitForSeconds(1);
      OnHeatTimerChange += Singleton<AIDataStore>.Instance.UpdateAIPools;
      MaxHeat = Singleton<AIDataStore>.Instance.MaxHeat;
    }

    /// <summary>
    /// starts the heat timer
    /// </summary>
    /// <param name="timer">in seconds</param>
    public void StartTimer(float timer){
        ratingSystemManager = SceneSingleton<RatingSystemManager>.Instance;
        gameTime = timer;
        currentGameTime = 0;
        StartCoroutine(Timer());
    }

    private void OnDisable()
    {
         OnHeatTimerChange -= Singleton<AIDataStore>.Instance.UpdateAIPools;
    }
    /// <summary>
    /// A timer that pushes the level wide heat up
    /// </summary>
    /// <returns></returns>
    private IEnumerator Timer(){
        // The loop never exits, so currentGameTime keeps growing after gameTime is reached, and
        // the heat percent can pass 1.
        while(true){
            yield return oneSecdelay;            
            currentGameTime ++;
            SceneSingleton<GameTimeManager>.Instance.SetCurrentTime(currentGameTime);
                        
            OnHeatTimerChange?.Invoke(GetTimerHeatPercent());
        }
    }

   
    

    public string GetTimer(){

        // The cast runs before the division. For 75 seconds, mins = 1 and sec = 15, which gives
        // "(01:15:00)".
        int mins = (int) currentGameTime/60;
        float remaining = currentGameTime%60;
        int sec = (int) remaining;

        string m = mins < 10? "0" + mins : mins.ToString();
        string s = sec < 10? "0" + sec : sec.ToString();
        return string.Format("({0}:{1}:00)",m,s);
    }

    public float GetGameTime(){
        return gameTime;
    }

    public float GetSecondsSurvived(){
        return currentGameTime;
    }

    public bool IsEarlyHunt(){
        // True while fewer seconds have passed than the run length. For example, at 120 of 300 it
        // is true.
        return (gameTime-currentGameTime) > 0;
    }  

    public float GetTimerHeatPercent(){      
        // The elapsed fraction of the run. With gameTime 300, it is 0.2 at 60 seconds and 1.2 at
        // 360 seconds.
        return currentGameTime/gameTime;
    }
    
    /// <summary>
    /// Sets the level wide heat. used for faster AI spawns
    /// </summary>
    /// <param name="heat"></param>
    public void ChangeHeat(float heat){    
          
       // Raises OnPlayerHeatChange for its subscribers.
       OnPlayerHeatChange?.Invoke();        
                
    }  
}
