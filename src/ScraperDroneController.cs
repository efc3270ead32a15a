/*
 * Collects pickables. A search asks RewardSystemManager's IPickable first and ScrapsManager's
 * second, and keeps iPickable pointed at the source it asked last. On reaching a pickable,
 * StartDroneAction parents it to the drone and heads home. Docking hands it to that source through
 * CollectPickable and always restarts the search. Disabling or destroying the drone first returns
 * any pickable it is chasing or carrying to its source.
 */
using DG.Tweening;
using UnityEngine;

public class ScraperDroneController : DroneController
{
    #region Bool
    private bool isHoldingPickable;
    #endregion

    #region Transform
    private Transform pickableTransform;
    #endregion

    #region Interface
    private IPickable iPickable;
    #endregion

    #region Vector2
    [SerializeField] Vector2 pickablePos;
    #endregion

    #region Sets
    public void SetCollectingState(bool isCollecting)
    {
        if (!isCollecting)
        {
            DisableDrone();
        }
        else
        {
            ActivateDrone();
        }
    }

    public override void SetDrone(Transform dockPoint,
                                  Drone drone,
                                  ChipsContainer droneChipsContainer,
                                  DetectionType droneTargetDetectionType)
    {
        base.SetDrone(dockPoint, drone, droneChipsContainer, droneTargetDetectionType);
    }
    #endregion

    #region Methods
    public override void DisableDrone()
    {
        ReleasePickable();
        base.DisableDrone();
    }
    #endregion

    #region Virtual
    public override Transform RefreshTarget()
    {
        // While the drone is carrying something, a search returns the held pickable.
        if (pickableTransform != null)
            return pickableTransform;

        // Rewards are checked before scraps. iPickable is overwritten here, so collection and
        // return go to the source the found pickable came from.
        iPickable = SceneSingleton<RewardSystemManager>.Instance.GetComponent<IPickable>();
        Transform foundPickableTransform = iPickable?.GetPickable(droneTransform.position, droneRange);

        if (foundPickableTransform != null)
            return foundPickableTransform;

        iPickable = SceneSingleton<ScrapsManager>.Instance.GetComponent<IPickable>();
        foundPickableTransform = iPickable?.GetPickable(droneTransform.position, droneRange);

        return foundPickableTransform;
    }
    #endregion

    #region Actions
    public override void StartDroneAction()
    {
        ParticlesSystem.PlayParticle(moveTargetTransform.position, PrefabTypes.Particle_PickableCollected);

        // GetBackToTurret below clears isFollowingTarget, so the next arrival docks the drone
        // instead of calling this again.
        pickableTransform = moveTargetTransform;
        pickableTransform.SetParent(transform);

        TweenController.KillTweens(pickableTransform);

        // The pickable's tweens are killed first, so this local position and scale are not
        // overwritten.
        pickableTransform.localPosition = pickablePos;
        ObjectSystem.ReScale(pickableTransform, 1);

        isHoldingPickable = true;

        // Called with false so that no search starts while carrying. Docking restarts the search.
        GetBackToTurret(false);
    }

    public override void StopDroneAction()
    {
    }

    public override void DroneIsDocked(bool searchForTarget = false)
    {
        // Always passes true, so the drone searches again after each docking, whatever the caller
        // passed.
        base.DroneIsDocked(true);

        if (isHoldingPickable)
        {
            iPickable?.CollectPickable(pickableTransform);
            ClearPickable();
            audioManager.PlaySFX(audioClipType);
        }
    }
    public override void DestroyDrone()
    {
        ReleasePickable();
        base.DestroyDrone();
    }
    #endregion

    #region Pickable
    private void ClearPickable()
    {
        pickableTransform = null;
        isHoldingPickable = false;
        iPickable = null;
    }

    private void ReleasePickable()
    {
        // While chasing, the target itself goes back to its source. While carrying, the held
        // pickable goes back.
        if (isFollowingTarget)
        {
            if (moveTargetTransform != null)
                iPickable?.ReturnPickable(moveTargetTransform);
        }
        else if (isHoldingPickable && pickableTransform != null)
        {
            iPickable?.ReturnPickable(pickableTransform);
        }

        ClearPickable();
    }
    #endregion
}
