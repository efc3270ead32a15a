/*
 * Eases a camera toward a target position and orthographic size every frame. Each frame Lerp moves
 * it a fraction of the remaining gap, equal to speed times deltaTime. A callback passed to
 * SetCamTargetPos fires once when the camera comes within 0.1 units of the target. The target's z
 * is always forced to -10.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class MainMenuCameraManager : SceneSingleton<MainMenuCameraManager>
{
    private Vector3 tp;

    private Vector3 targetPos
    {
        get
        {
            return tp;
        }
        set
        {
            tp = value;
            // Whatever z the caller passes is replaced, so the distance check in Update compares
            // against z -10.
            tp.z = -10;
        }
    }

    [SerializeField]
    private float zoomOutSize = 9f;

    [SerializeField]
    private float movingSpeed = 4f;

    [SerializeField]
    private float zoomingSpeed = 4f;

    private float targetZoom;


    [Space]
    [Header("Moving Camera")]
    [SerializeField]
    private Camera cam;
    Action OnCameraTargetArrived;

    private bool isMoving;

    private void Update()
    {

        if (Vector3.Distance(cam.transform.position, targetPos) > 0.1f)
        {
            // With movingSpeed 4 at 60 fps, t ≈ 0.067, so about 6.7% of the remaining gap is
            // covered per frame; Lerp clamps t at 1, so a frame longer than 0.25 s snaps to the
            // target.
            cam.transform.position = Vector3.Lerp(cam.transform.position, targetPos, movingSpeed * Time.deltaTime);
        }
        else
        {

            // isMoving limits the callback to the first frame within range after SetCamTargetPos.
            if (OnCameraTargetArrived != null && isMoving)
            {
                OnCameraTargetArrived();
            }

            isMoving = false;
        }

        if (cam.orthographicSize != targetZoom)
        {
            // Same proportional easing as position, using zoomingSpeed.
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetZoom, zoomingSpeed * Time.deltaTime);
        }
    }

    public void SetCamTargetPos(Vector3 pos, Action OnCameraTargetArrived = null)
    {
        targetPos = pos;
        isMoving = true;
        // Replaces any earlier callback; a pending one is dropped without being called.
        this.OnCameraTargetArrived = OnCameraTargetArrived;
    }

    public void SetCamTargetZoom(float zoom = -1)
    {
        // -1 means "use zoomOutSize", so calling with no argument zooms out to 9 by default.
        if (zoom != -1)
        {
            targetZoom = zoom;
        }
        else
        {
            targetZoom = zoomOutSize;
        }
    }

    public void SetCamMask(LayerMask layerMask)
    {
        cam.cullingMask = layerMask;
    }
}
