/*
 * Runs the in-game mission clock display and a separate wall-clock stopwatch. GameHeatManager
 * calls SetCurrentTime once per second, and it shows either elapsed or remaining time and reports
 * to GameMissionManager when a countdown reaches zero. StartTimer records a DateTime start, and
 * Update keeps currentTime and pausedTime current. ResumeTimer moves the start later by the pause
 * length, so the time strings leave out paused time.
 */
using UnityEngine;
using TMPro;

public class GameTimeManager : SceneSingleton<GameTimeManager>
{
    private bool isCountingDown;
    private float MaxTimeSec = 100;
    private float currentTimeSec = 100;

    [SerializeField] private TextMeshProUGUI inGameTimer;

	private System.DateTime startTime;
	private System.TimeSpan currentTime;

    private System.DateTime startPauseTime;
    /// <summary>
    /// Update keeps this as the time since the last PauseTimer, and ResumeTimer reads it as the
    /// length of that pause.
    /// </summary>
    private System.TimeSpan pausedTime;

   
    private bool isTimerRunning;
    private bool isTimerPaused;

    public void SetCurrentTime(float currentTimeSec){
        this.currentTimeSec = currentTimeSec;
        
        if(isCountingDown){
            // A countdown shows 00:00 instead of negative time once past the limit.
            if(MaxTimeSec- currentTimeSec >= 0 ){
                inGameTimer.text = GetTimeString(MaxTimeSec- currentTimeSec);
            }else{
                inGameTimer.text = GetTimeString(0);
            }
        }else{        
            inGameTimer.text = GetTimeString(currentTimeSec);
        }

        // Fires only on an exact match. With a 300-second limit and whole-second ticks, that
        // happens on the tick where currentTimeSec becomes 300.
        if(isCountingDown && MaxTimeSec- currentTimeSec == 0){
            SceneSingleton<GameMissionManager>.Instance.MissionTimerRunOut();           
        } 
    }

    public void StartTimer(){

        MaxTimeSec = SceneSingleton<GameMissionManager>.Instance.GetGameTimeSec();
        isCountingDown = SceneSingleton<GameMissionManager>.Instance.isCountingDown;
        SetCurrentTime(0);

		startTime = System.DateTime.Now;
        isTimerRunning = true;       
	}

	public void StopTimer(){
        isTimerRunning = false;
	}

    public void PauseTimer(){
        startPauseTime = System.DateTime.Now;
        isTimerPaused = true;  
    }

    public void ResumeTimer(){

		// Moving the start later by the pause length removes the paused time from currentTime.
		startTime = startTime + pausedTime;
        isTimerPaused = false;

    }

	void Update(){

        if(isTimerRunning)
		currentTime = System.DateTime.Now - startTime;

		if(isTimerRunning)
		pausedTime = System.DateTime.Now - startPauseTime;
	 }

	/// <summary>
	/// For 83.456 seconds this returns "(01:23.45)", with hundredths taken as milliseconds / 10.
	/// </summary>
	public string GetTimerString (){
		return string.Format ("({0}:{1}.{2})",
		((int)currentTime.TotalMinutes).ToString ("D2"),
		currentTime.Seconds.ToString ("D2"),
		(currentTime.Milliseconds / 10).ToString ("D2"));
	}

    public float GetTimerSeconds(){
        // Whole minutes, hours included, then the seconds and milliseconds fields.
        return ((int)currentTime.TotalMinutes * 60) + currentTime.Seconds + (currentTime.Milliseconds/1000f);
    }

    public int GetGameMinutesSurvived(){
        return (int)currentTime.TotalMinutes;
    }

    public string GetTimeSurvived(){
        return string.Format ("({0}:{1})",
		((int)currentTime.TotalMinutes).ToString ("D2"),
		currentTime.Seconds.ToString ("D2"));
    }

    public string GetTimeString(float seconds){
        int sec = (int)seconds;
        int min = sec/60;

        // Under an hour, 125 seconds gives "02:05". From an hour up, 3725 seconds gives h = 1, min
        // = 2 and sec = 5, which is "01:02:05".
        if(min/60 < 1){            
            sec -= min*60;
            return string.Format ("{0}:{1}",min.ToString ("D2"),sec.ToString ("D2"));
        }else{
            int h = min/60;
            sec -= h * 3600;
            min -= h *60;
            sec -= min*60;

            return string.Format ("{0}:{1}:{2}",h.ToString ("D2"),min.ToString ("D2"),sec.ToString ("D2"));
        }       
    }


}
