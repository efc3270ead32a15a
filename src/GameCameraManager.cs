/*
 * Runs a camera cut to a target. SetCameraTarget turns off input and the pause button, pauses the
 * game, stores an optional callback and moves the camera. On arrival, CameraManager calls
 * GetBackToPlayer. That waits delayOnTarget seconds, then sends the camera back to the player and
 * resets its size. CompleteBackToPlayer then restores input, the pause button and time, and runs
 * the stored callback.
 */
using UnityEngine;

public class GameCameraManager : SceneSingleton<GameCameraManager>
{
    private float delayOnTarget = 2;

    private PauseMenuManager pauseMenuManager;
    System.Action OnCompleteTargeting;

    private void Start()
    {
        pauseMenuManager = FindObjectOfType<PauseMenuManager>();
    }

    public void SetCameraTarget(Transform target, System.Action OnCompleteTargeting = null, float newSize = -1)
    {
        GameManager.Instance.IsCameraTargeting(true);
        InputManager.Instance.isEnabled = false;

        pauseMenuManager.SetPauseButtonStat(false);
        TimeScaleManager.Instance.PauseGame();

        // Cleared first so that a call without a callback does not run one left over from an
        // earlier call.
        this.OnCompleteTargeting = null;
        if (OnCompleteTargeting != null)
            this.OnCompleteTargeting = new System.Action(OnCompleteTargeting);

        // GetBackToPlayer is passed as the callback for when the camera arrives. A newSize of -1
        // is passed through unchanged.
        CameraManager.Instance.ChangeCameraTarget(target, GetBackToPlayer, newSize);
        CameraManager.Instance.ShakeCamera(1);
    }

    public void GetBackToPlayer()
    {
        // The last argument true lets the delay run while the game is paused. Without
        // it, the return to the player would never happen during the pause.
        TweenController.DelayedCall(delayOnTarget, () =>
        {
            CameraManager.Instance.ChangeCameraTarget(PlayerManager.Instance.GetPlayerTransform(), CompleteBackToPlayer);
            CameraManager.Instance.ResetCameraSize();

        }, true);
    }

    private void CompleteBackToPlayer()
    {
        InputManager.Instance.isEnabled = true;

        pauseMenuManager.SetPauseButtonStat(true);
        TimeScaleManager.Instance.UnpauseGame();

        GameManager.Instance.IsCameraTargeting(false);

        // Runs last, after input and time are restored.
        OnCompleteTargeting?.Invoke();
    }
}
