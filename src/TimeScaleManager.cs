/*
 * Pauses by setting Time.timeScale to 0, muting looped music and stopping the player's engine
 * boost, and resumes by restoring a scale of 1 and unmuting. StartGame and EndGame set canPause,
 * which this class only reports, and then unpause or pause.
 */
using UnityEngine;

public class TimeScaleManager : Singleton<TimeScaleManager>
{
    private bool isPaused;
    private bool canPause;
    public void StartGame()
    {
        canPause = true;
        UnpauseGame();
    }
    public void EndGame()
    {
        canPause = false;
        PauseGame();
    }

    public bool CanPause() => canPause;
    public bool IsPaused() => isPaused;
    public float GetTimeScale() => Time.timeScale;
    public void PauseGame()
    {
        isPaused = true;
        Time.timeScale = 0;
        Singleton<AudioManager>.Instance.MuteLoopedMusic(true);
        SceneSingleton<PlayerEngineBoostController>.Instance.StopUsingEngine();
    }
    public void UnpauseGame()
    {
        isPaused = false;
        Time.timeScale = 1;
        // Unpausing does not restart the engine boost that pausing stopped.
        Singleton<AudioManager>.Instance.MuteLoopedMusic(false);
    }
}
