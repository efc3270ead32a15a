/*
 * Keeps the camera easing toward a target each frame and animates its orthographic size between a
 * build-mode height, a radar-on height and a radar-off height. The radar-off height comes from the
 * player's ship size. Culling masks follow the size: ChangeSize picks a mask from the size unless
 * build mode is on, while ChangePlainSize only sets the size. ChangeCameraTarget swaps in a
 * temporary target and a callback. Update fires that callback once when the camera gets close, and
 * mode changes are ignored until then.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Handles all Camera related controlls such as
/// Changing size and following new targets
/// </summary>
public class CameraManager : SceneSingleton<CameraManager>
{
    [Header("Zooming")]
    [SerializeField] private Camera cam;
    [SerializeField] private float StartingZoomOut;
    [SerializeField] private float zoomOutPerOneSize;
    [SerializeField] private TweenDuration buildModeZoomTweenDuration = TweenDuration.Very_Short;
    [SerializeField] private TweenDuration radarZoomTweenDuration = TweenDuration.Very_Short;
    /// <summary>
    /// Written back after each KillTweens call, so a tween or shake that is cut short does not
    /// leave the transform's scale changed.
    /// </summary>
    private Vector3 originalScale;

    [Space][Header("Movement")]
    [SerializeField] private float lerpingSpeed;
    private Transform target;
    /// <summary>
    /// Offset added to the target's position to get the point the camera moves toward.
    /// </summary>
    [SerializeField] private Vector3 delta;
    [Space]
    [SerializeField] private float buildModeHight;
    [SerializeField] private float radarOnHight;
    [SerializeField] private float radarOffHight;
    /// <summary>
    /// Size that the latest mode change animates toward.
    /// </summary>
    private float targetRadarHight;
    [SerializeField] private float radarTransitionHight;
    [Space][Header("LayerMasks")]
    [SerializeField] private LayerMask radarOn;
    [SerializeField] private LayerMask radarOff;
    [SerializeField] private LayerMask buildingModeOn;
    private bool isBuildingMode = false;
    private Transform cameraTransform;
    public bool isFollowingTarget = false;
    /// <summary>
    /// Callback for the current ChangeCameraTarget request, run once by CameraTargetReached.
    /// </summary>
    private System.Action OnCameraTargetReached;
    private void Start()
    {
        originalScale = transform.localScale;
        cam.cullingMask = radarOff;
        target = PlayerManager.Instance.GetPlayerTransform();
        targetRadarHight = radarOffHight;
        cameraTransform = transform;
        // Opening zoom animates the size from the radar-off height to StartingZoomOut.
        TweenController.DOFloat(targetRadarHight, StartingZoomOut, TweenDuration.Short, ChangeSize);
    }
    private void Update()
    {
        // Each frame closes a fraction of the remaining gap; for example, lerpingSpeed 5 at 0.02 s
        // unscaled moves 10% of the way. Using unscaled time keeps the camera moving while
        // timeScale is 0.
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, delta + target.position, lerpingSpeed * Time.unscaledDeltaTime);
        // Vector2.Distance compares only x and y, so depth differences do not block arrival.
        if(isFollowingTarget && Vector2.Distance(cameraTransform.position, target.position) < 0.1f)
        {
            CameraTargetReached();
        }
    }
    public void SetBuildingMode(bool flag)
    {
        // While a target is being followed, mode requests are dropped rather than queued.
        if(isFollowingTarget) return;
        isBuildingMode = flag;
        if (flag)
        {
            targetRadarHight = buildModeHight;
            cam.cullingMask = buildingModeOn;
        }
        else
        {
            // The radar-off height is recomputed from the current ship size on leaving build mode;
            // for example, StartingZoomOut 5, zoomOutPerOneSize 0.5 and ship size 4 give 7.
            radarOffHight = GetCameraCurrentSize();
            targetRadarHight = radarOffHight;
            cam.cullingMask = radarOff;
        }
        TweenController.KillTweens(transform);
        transform.localScale = originalScale;
        // Starts from the live size, so a tween that was interrupted continues smoothly from where
        // it stopped.
        TweenController.DOFloat(cam.orthographicSize, targetRadarHight,
            buildModeZoomTweenDuration, ChangeSize);
    }
    public void SetRadarMode(bool isRadarOn)
    {
        if(isFollowingTarget) return;
        if (isRadarOn)
        {
            targetRadarHight = radarOnHight;
        }
        else
        {
            targetRadarHight = radarOffHight;
        }
        TweenController.KillTweens(transform);
        transform.localScale = originalScale;
        TweenController.DOFloat(cam.orthographicSize, targetRadarHight,
            radarZoomTweenDuration, ChangeSize);
    }
    public void ChangeCameraTarget(Transform target, Action OnCameraTargetReached, float newSize = -1)
    {
        if(isFollowingTarget) return;
        // Runs before isFollowingTarget is set, because SetRadarMode returns early once following
        // has started.
        SetRadarMode(false);
        this.OnCameraTargetReached = OnCameraTargetReached;
        isFollowingTarget = true;
        this.target = target;
        // -1 means keep the current size. ChangePlainSize leaves the culling mask as it is during
        // the move.
        if(newSize != -1)
        {
            TweenController.DOFloat(cam.orthographicSize, newSize,
                radarZoomTweenDuration, ChangePlainSize);
        }
    }
    public void CameraTargetReached()
    {
        // Guards against repeat calls, since Update keeps calling this every frame while the
        // camera stays close.
        if(!isFollowingTarget) return;
        // Cleared before the callback runs, so the callback can start a new ChangeCameraTarget.
        isFollowingTarget = false;
        OnCameraTargetReached();
    }
    public void ResetCameraSize()
    {
        // Animates back to the ship-based size without touching the culling mask.
        TweenController.DOFloat(cam.orthographicSize, GetCameraCurrentSize(),
            radarZoomTweenDuration, ChangePlainSize);
    }
    public void GameOverZoomOut()
    {
        TweenController.KillTweens(transform);
        transform.localScale = originalScale;
        // Ends one unit below the transition height, so ChangeSize finishes on the radar-off mask
        // unless build mode is on.
        TweenController.DOFloat(cam.orthographicSize, radarTransitionHight - 1,
            TweenDuration.Medium, ChangeSize);
    }
    private void ChangePlainSize(float size)
    {
        cam.orthographicSize = size;
    }
    private void ChangeSize(float size)
    {
        cam.orthographicSize = size;
        if(isBuildingMode)
        {
            cam.cullingMask = buildingModeOn;
            return;
        }
        // For example, with a transition height of 10, a size of 9.5 gives radarOff and a size of
        // 10 gives radarOn.
        if(cam.orthographicSize < radarTransitionHight)
        {
            cam.cullingMask = radarOff;
        }
        else
        {
            cam.cullingMask = radarOn;
        }
    }
    public void ShakeCamera(float duration)
    {
        TweenController.KillTweens(transform);
        transform.localScale = originalScale;
        TweenController.Shake(transform, originalScale, duration, ignoreTime: true);
    }
    private float GetCameraCurrentSize()
    {
        // Grows linearly with ship size; for example, 5 + 0.5 × 4 = 7.
        return StartingZoomOut + zoomOutPerOneSize * PlayerManager.Instance.GetPlayerShipSize();
    }
}
