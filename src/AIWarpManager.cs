/*
 * Teleports a ship when its part count hits one of the configured values. CheckWarp starts a
 * DOTween-backed shrink, WarpJump moves the ship to a random point on the edge around the centre
 * and spawns a warp particle, and a regrow leads to WarpEnded, which plays the sound and runs the
 * stored end action.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Warps the ship to a random position around a center when its parts count reaches set values
/// </summary>
public class AIWarpManager : MonoBehaviour
{
    [SerializeField] private List<int> PartsCountWarp;
    [SerializeField] private int warpRadius;
    [SerializeField] private bool activateWarping = false;
    private Action OnWarpEndAction;

    [SerializeField] bool isWarping;
    private Transform warpCenter;

    public void SetActivateWarping(bool activate)
    {
        activateWarping = activate;
    }

    public void CheckWarp(int currentParts, Transform warpCenter, Action warpStartAction, Action warpEndAction)
    {
        // The centre is stored even when warping is off or a warp is already running.
        this.warpCenter = warpCenter;

        if (!activateWarping)
        {
            return;
        }

        if (isWarping)
        {
            return;
        }


        foreach (int partsCount in PartsCountWarp)
        {
            // For example, with the list {6, 3}, a warp starts when the reported count is 6 or 3.
            if (partsCount == currentParts)
            {
                isWarping = true;
                warpStartAction.Invoke();
                OnWarpEndAction = new Action(warpEndAction);

                TweenController.Scale(transform, 1, 0, TweenDuration.Short, false, WarpJump);
            }
        }
    }

    private void WarpJump()
    {
        // The flag is cleared at the jump, before the regrow finishes.
        isWarping = false;

        ObjectSystem.SetOnRandomEdgePos(transform, warpCenter, warpRadius);

        MasterPool.GetPos(PrefabTypes.Particle_Warp, transform.position, new Quaternion());

        TweenController.Scale(transform, 0, 1, TweenDuration.Short, false, WarpEnded);
    }

    private void WarpEnded()
    {
        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.AI_Warp);

        OnWarpEndAction.Invoke();
    }
}
