/*
 * Fires a timed speed boost on the sibling IBossBoost component when the boss is farther than
 * boostActivationRadious from its target and already faces it within boostActivationAngle degrees.
 * Each FixedUpdate does one of two things. While a boost runs, it waits for the duration deadline
 * and then ends the boost. Otherwise it checks ShouldBoost and the cooldown deadline before
 * starting a new boost. Ending a boost starts the cooldown, so boosts are always separated by at
 * least boostTimerDelay seconds. A looped engine sound is started with each boost and stopped when
 * it ends, including when the component is disabled.
 */
using UnityEngine;

public class AIBossBoostSystem : MonoBehaviour
{
    [SerializeField]
    private float boostActivationRadious = 10f,boostActivationAngle = 20f,boostTimerDelay = 5f,boostDuration = 2f;

    /// <summary>
    /// delayTimer and durationTimer hold absolute Time.time deadlines, not countdowns.
    /// </summary>
    float boostActionRadious, delayTimer, durationTimer;

    IBossBoost iBossBoost;
    AudioSource enginesAudioSource;

    [SerializeField]
    bool boostToPlayer;

    [SerializeField]
    Transform targetTransfrom;
    Transform bossTransform;

    bool isBoostOn;

    float boostTimer;

    AudioManager audioManager;

    [SerializeField]
    bool isFar;
    [SerializeField]
    float distanceToTarget;

    public void SetTargetTransfrom(Transform target)
    {
        // An explicit target also clears boostToPlayer, so the mission target is not used for this
        // boss.
        targetTransfrom = target; boostToPlayer = false;
    }
    private void Awake()
    {
        audioManager= Singleton<AudioManager>.Instance;
        iBossBoost = GetComponent<IBossBoost>();
        // The mission target is read only here in Awake, so boostToPlayer has effect only if it is
        // set before the object wakes.
        if (boostToPlayer)
        {
            targetTransfrom = SceneSingleton<GameMissionManager>.Instance.GetMissionTarget();
        }

        bossTransform = transform;
    }
    public void SetboostActionRadius(float boostActionRadious)
    {
        this.boostActionRadious = boostActionRadious;
    }

    private void OnDisable()
    {
        // A boost still on when the boss goes (its last part destroyed) stops its looped sound.
        if (isBoostOn)
        {
            DectivateBoost();
        }
    }

    private void FixedUpdate()
    {
        if (iBossBoost==null)
        {
            return;
        }

        if (isBoostOn)
        {
            // The early return means a boost is never started on the same step another one ends;
            // DectivateBoost has already pushed delayTimer forward by then.
            if (durationTimer < Time.time)
            {
                DectivateBoost();
            }
            return;
        }

        if (ShouldBoost()&& delayTimer < Time.time)
        {
            ActivateBoost();
        }
    }

    private bool ShouldBoost()
    {
        Vector2 targetPos;
        // With no target set, the boss measures against the player's position.
        if (targetTransfrom == null)
        {
            targetPos = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform().position;
        }
        else
        {
            targetPos = targetTransfrom.position;
        }
        // This is the world angle from the boss to the target. For example, a target straight
        // above the boss gives 90 degrees, so the boss passes the facing check only if its z
        // rotation is within boostActivationAngle (20 by default) of 90.
        float angle = Mathf.Atan2(targetPos.y - bossTransform.position.y, targetPos.x - bossTransform.position.x) * Mathf.Rad2Deg;
        Quaternion rotationToTarget = Quaternion.Euler(new Vector3(0, 0, angle));
        bool isRotationCorrect = Quaternion.Angle(bossTransform.rotation, rotationToTarget) < boostActivationAngle;

        distanceToTarget = Vector3.Distance(targetPos, bossTransform.position);
        isFar = distanceToTarget > boostActivationRadious;

        return isFar && isRotationCorrect && iBossBoost.CanBoost();

    }

    private void ActivateBoost()
    {

        durationTimer = Time.time + boostDuration;
        // A sound source that is still held is reused rather than started again.
        if (enginesAudioSource == null)
        {
            enginesAudioSource = audioManager.PlaySFX(AudioClipTypes.HQ_Engine_Boost,bossTransform.position);
        }
            
        iBossBoost.ActivateBoost();
        isBoostOn = true;
    }

    private void DectivateBoost()
    {

        if (enginesAudioSource!=null)
        {
            audioManager.StopLoopedAudioSource(enginesAudioSource);
            enginesAudioSource = null;
        }
        iBossBoost.DeactivateBoost();
        // The cooldown is measured from the moment the boost ends, not from when it started.
        delayTimer = Time.time+boostTimerDelay;
        isBoostOn = false;
    }
}
