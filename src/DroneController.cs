/*
 * Drives a drone from its dock point to a target and back. SetDrone copies stats from the Drone
 * asset and docks the drone. ActivateDrone starts a coroutine that calls RefreshTarget on every
 * delay until it returns a target, and SetDroneTarget then launches the drone. Each FixedUpdate
 * moves the drone toward moveTargetTransform. Inside actionDistance it starts the subclass action
 * if it is following a target, or docks if it is returning. A lost or inactive target sends the
 * drone home, and GetBackToTurret restarts the search. Subclasses supply RefreshTarget,
 * StartDroneAction and StopDroneAction.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public abstract class DroneController : MonoBehaviour
{
    #region Variable
    [SerializeField] protected float droneSize = 1f;
    [SerializeField] private TrailRenderer engineFlare;

    //Transforms
    protected Drone drone;
    protected Transform dockPoint;
    protected Transform moveTargetTransform;
    protected Transform droneTransform;

    //Targeting
    protected PlayerCenterRadar playerCenterRadar;
    protected RadarConfiguration droneRadarConfiguration;
    protected DetectionType droneTargetDetectionType;
    protected float droneRange;

    //Connected to chips
    protected ChipsContainer droneChipsContainer;

    /// <summary>
    /// Built once from the asset and reused for every wait in StartTargetRefreshing.
    /// </summary>
    private WaitForSeconds delay;

    //Audio
    protected AudioClipTypes audioClipType;
    protected AudioManager audioManager;
    #endregion

    #region Ints & Bool
    private bool isDroneActive = true;
    private bool isRefreshingTargets = false;
    private bool isDocked = true;
    private bool isMoving = true;
    protected bool isFollowingTarget = false;
    #endregion

    #region Ints & Floats
    private float actionDistance;
    private float distanceToTarget;

    //Moving Variable
    private float maxMovingSpeed;
    private float acceleration;
    private float currentMovingSpeed;

    //Rotation Variable
    private float maxRotSpeed;
    private float rotAcceleration;
    private float currentRotSpeed;

    //Other Variables
    private float slowingDownDis;
    #endregion

    #region Abstract
    //Abstract Action
    public abstract void StartDroneAction();
    public abstract void StopDroneAction();

    //Target Finding
    public abstract Transform RefreshTarget();
    #endregion

    #region Virtual
    //Virtual Action
    public virtual void SetDrone(Transform dockPoint,
                                 Drone drone,
                                 ChipsContainer droneChipsContainer,
                                 DetectionType droneTargetDetectionType)
    {
        this.drone = drone;
        this.dockPoint = dockPoint;

        //Transform
        droneTransform = transform;
        // The drone starts at zero scale. SetDroneTarget scales it up to droneSize when it
        // launches from the dock.
        droneTransform.localScale = Vector2.zero;

        //Audio Setup
        audioManager = AudioManager.Instance;

        //Radar
        playerCenterRadar = PlayerCenterRadar.Instance;
        droneRadarConfiguration = drone.droneRadarConfiguration;
        this.droneTargetDetectionType = droneTargetDetectionType;

        //Drone Stat
        maxMovingSpeed = drone.maxMovingSpeed;
        acceleration = drone.acceleration;

        maxRotSpeed = drone.maxRotSpeed;
        rotAcceleration = drone.rotAcceleration;

        droneRange = drone.GetDroneRange();
        slowingDownDis = drone.slowingDownDis;
        audioClipType = drone.droneActionAudioType;
        delay = drone.GetDroneTargetPingNewDelay();

        // Marked inactive so that a later ActivateDrone call passes its guard and starts the
        // target search.
        isDroneActive = false;

        moveTargetTransform = null;

        // Forced to false so that DroneIsDocked does not return early. It must parent the drone to
        // the dock point, zero its position and reset its speeds.
        isDocked = false;
        DroneIsDocked();

        this.droneChipsContainer = droneChipsContainer;
        GetComponent<SpriteRenderer>().sprite = drone.droneSprite;

        if (engineFlare != null)
        {
            engineFlare.Clear();
            engineFlare.gameObject.SetActive(false);
        }
    }

    public virtual void RefreshDrone(ChipsContainer droneChipsContainer)
    {
        this.droneChipsContainer = droneChipsContainer;

        DroneLevelUpReward droneLevelUpReward = PlayerDataStore.Instance.GetLevelUpReward(drone);

        if (droneLevelUpReward != null)
        {
            // Each level-up reward percent is multiplied by the number of rewards. For example,
            // enginePowerPercent 5 with 3 rewards passes 15. With no reward, the earlier stats
            // stay as they are.
            float levelUpRewardsCount = PlayerDataStore.Instance.GetLevelUpRewardsCount(droneLevelUpReward);

            refreshDroneSpeed(droneLevelUpReward.enginePowerPercent * levelUpRewardsCount);

            droneRange = drone.GetDroneRange(droneLevelUpReward.rangePercent * levelUpRewardsCount);
        }
    }

    public virtual void DisableDrone()
    {
        if (isDroneActive == false)
            return;

        isDroneActive = false;
        // Cleared by hand because StopAllCoroutines ends the search coroutine before it can reset
        // this flag itself.
        isRefreshingTargets = false;

        StopAllCoroutines();

        GetBackToTurret(false);
    }
    public void ActivateDrone()
    {
        if (isDroneActive)
            return;

        isDroneActive = true;

        StartTargetRefreshingCoroutines();
    }

    protected void StartTargetRefreshingCoroutines()
    {
        // Stops a second search coroutine from starting while one is already running.
        if (isRefreshingTargets)
            return;

        // StartCoroutine cannot run on an inactive object, so the search is skipped in that case.
        if (gameObject.activeInHierarchy)
            StartCoroutine(StartTargetRefreshing());
    }

    private IEnumerator StartTargetRefreshing()
    {
        isRefreshingTargets = true;
        isFollowingTarget = false;

        Transform findNewTargetTransform;

        do
        {
            // Checked before each wait, so DisableDrone ends the loop at the next pass. With a 2
            // second delay, the first RefreshTarget call comes 2 seconds after the coroutine
            // starts.
            if (isDroneActive == false)
            {
                isRefreshingTargets = false;
                yield break;
            }

            yield return delay;

            findNewTargetTransform = RefreshTarget();
        } while (findNewTargetTransform == null);

        SetDroneTarget(findNewTargetTransform);
        yield return new WaitForEndOfFrame();

        if (engineFlare != null)
            engineFlare.gameObject.SetActive(true);

        // Cleared only after the target is set, so no new search can start during the frame wait
        // above.
        isRefreshingTargets = false;
    }

    public virtual void SetDroneTarget(Transform targetTransform) 
    {
        // The grow tween plays only when launching from the dock. A drone that is redirected
        // mid-flight keeps its scale.
        if (isDocked)
        {
            TweenController.KillTweens(droneTransform);
            TweenController.Scale(droneTransform, 0, droneSize, TweenDuration.Very_Short, false);
        }

        this.moveTargetTransform = targetTransform;
        
        // Unparented so the drone moves in world space instead of following the dock.
        droneTransform.parent = null;
        this.isDocked = false;
        isFollowingTarget = true;

        actionDistance = drone.droneActionRange;
    }
    public virtual void GetBackToTurret(bool searchForTarget = true) 
    { 
        // The dock point becomes the target. isFollowingTarget is false, so reaching it within
        // droneCoreStopDistance docks the drone instead of starting an action.
        moveTargetTransform = dockPoint;

        actionDistance = drone.droneCoreStopDistance;

        isDocked = false;
        isFollowingTarget = false;

        // Any running action is stopped before the drone heads home.
        StopDroneAction();

        if (searchForTarget)
            StartTargetRefreshingCoroutines();
    }

    public virtual void DroneIsDocked(bool searchForTarget = false)
    {
        if (isDocked)
            return;

        if (isDocked == false)
        {
            TweenController.KillTweens(droneTransform);
            TweenController.Scale(droneTransform, droneSize, 0, TweenDuration.Very_Short, false);

            if (engineFlare != null)
                engineFlare.gameObject.SetActive(false);
        }

        // Speeds are reset so the next launch speeds up from rest.
        currentMovingSpeed = 0;
        currentRotSpeed = 0;

        // Parented at the dock's origin so the drone rides along with it.
        droneTransform.parent = dockPoint;
        droneTransform.localPosition = Vector2.zero;
        isDocked = true;
        isFollowingTarget = false;

        if (searchForTarget)
            StartTargetRefreshingCoroutines();
    }

    public virtual void FixedUpdate()
    {
        // A docked drone does nothing here until SetDroneTarget clears isDocked.
        if (isDocked)
            return;
        else if (moveTargetTransform == null || !moveTargetTransform.gameObject.activeSelf)
        {
            GetBackToTurret();
            return;
        }

        // The distance is measured before MoveDrone runs, so the range checks below use this
        // tick's starting position.
        distanceToTarget = Vector3.Distance(droneTransform.position, moveTargetTransform.position);

        MoveDrone();
        CheckDroneActionDistance();
        PlayDroneAction();
    }

    public virtual void PlayDroneAction() { }

    private void CheckDroneActionDistance()
    {
        if (distanceToTarget < actionDistance)
        {
            CheckDroneTarget();
        }
        else
        {
            // Runs on every tick while out of range, so subclass StopDroneAction methods must
            // handle repeated calls.
            StopDroneAction();
        }
    }

    private void CheckDroneTarget()
    {
        if (isFollowingTarget)
        {
            StartDroneAction();
        }
        else
        {
            DroneIsDocked();
        }
    }
    public virtual void MoveDrone()
    {
        // Subclasses set this to false to hold the drone still. The current speeds are kept, not
        // reset.
        if (isMoving == false)
            return;

        if (distanceToTarget > slowingDownDis)
        {
            // Lerp moves a fraction accel × fixedDeltaTime of the remaining gap on each tick. For
            // example, with acceleration 2 and a 0.02 tick, speed rises from 0 toward 10 by 0.4 on
            // the first tick.
            currentRotSpeed = Mathf.Lerp(currentRotSpeed, maxRotSpeed, rotAcceleration * Time.fixedDeltaTime);
            currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, maxMovingSpeed, acceleration * Time.fixedDeltaTime);
        }
        else
        {
            currentRotSpeed = Mathf.Lerp(currentRotSpeed, maxRotSpeed, rotAcceleration * Time.fixedDeltaTime);
            currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, maxMovingSpeed / 5, acceleration * Time.fixedDeltaTime);
        }

        // This vector points from the target to the drone. Adding 180 degrees to its angle turns
        // the drone's right axis toward the target.
        Vector3 difference = droneTransform.position - moveTargetTransform.position;
        Quaternion neededRotationQuaternion = Quaternion.AngleAxis(Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg + 180, Vector3.forward);

        // Translate moves along the drone's own right axis, so it flies where it faces while
        // turning at up to currentRotSpeed degrees per second.
        droneTransform.Translate(Vector3.right * (currentMovingSpeed * Time.fixedDeltaTime));
        droneTransform.rotation = Quaternion.RotateTowards(droneTransform.rotation, neededRotationQuaternion, currentRotSpeed * Time.fixedDeltaTime);
    }

    public void SetDroneMovement(bool isMoving)
    {
        this.isMoving = isMoving;
    }
    public virtual void DestroyDrone()
    {
        if (engineFlare != null)
            engineFlare.Clear();

        ParticlesSystem.PlayExplosionParticle(transform.position, 1);

        // Setting isDocked to true stops FixedUpdate from moving the drone while it sits in the
        // pool.
        isDocked = true;
        isDroneActive = false;
        isFollowingTarget = false;
        moveTargetTransform = null;

        MasterPool.ReturnToPoolTransform(gameObject, drone.dronePrefab, false);
    }
    #endregion

    #region Others
    /// <summary>
    /// Each stat is always computed from the asset's base value and not from the current one, so
    /// repeated calls do not stack.
    /// </summary>
    public void refreshDroneSpeed(float percent)
    {
        maxMovingSpeed = UnityEngineSystem.CalcPercent(drone.maxMovingSpeed, percent); 
        acceleration = UnityEngineSystem.CalcPercent(drone.acceleration, percent); 
        maxRotSpeed = UnityEngineSystem.CalcPercent(drone.maxRotSpeed, percent); 
        rotAcceleration = UnityEngineSystem.CalcPercent(drone.rotAcceleration, percent); 
    }
    #endregion
}
