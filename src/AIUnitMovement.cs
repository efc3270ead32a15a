/*
 * Base movement for AI units. FixedUpdate chooses one behaviour per step by priority: warping
 * freezes the unit, then black-hole suction, then sonic push, then stun shake, and otherwise the
 * subclass's MoveUnit runs. AIUnitController calls SetMovement during BuildUnit, which caches the
 * transform that push and suction use. OnEnable clears all state flags, so a reactivated object
 * starts with normal movement.
 */
using UnityEngine;

public abstract class AIUnitMovement : MonoBehaviour, IMovable
{
    protected Transform unitTransform;
    AIUnitController aIUnitController;
    [SerializeField] protected float enginePower;
    [SerializeField] protected float maxEnginePower;
    bool isWarping = false;
    protected bool isStunned = false;
    protected bool isPushing = false;
    Vector3 pushTargetPos;

    float shakeAmount = AIDataStore.GetAIShakeAmount();

    protected bool isSucking = false;
    Vector3 suckTargetPos;
    float suckForce;

    public float GetEnginePower()
    {
        return enginePower;
    }

    private void OnEnable()
    {
        isPushing = false;
        isWarping = false;
        isStunned = false;
        isSucking = false;
    }

    public void SetMovement(AIUnitController aIUnitController)
    {
        unitTransform = transform;
        this.aIUnitController = aIUnitController;

        UpdateShipVariables();
    }

    public void AddEnginePowerPercent(float percent)
    {
        enginePower = UnityEngineSystem.CalcPercent(enginePower, percent);
        // Engine power stays between 1 and maxEnginePower, and subclasses then recompute their
        // derived speeds.
        enginePower = Mathf.Clamp(enginePower, 1, maxEnginePower);
        UpdateShipVariables();
    }

    public void FixedUpdate()
    {
        if (isWarping)
        {
            return;
        }

        if (isSucking)
        {
            SuckUnit();
            return;
        }
        if (isPushing)
        {
            PushUnit();
            return;
        }
        if (isStunned)
        {
            // Each step adds a fresh random offset of up to shakeAmount without returning to the
            // start, so the unit drifts while stunned. Casting to Vector2 sets z to 0.
            transform.position = (Vector2)transform.position + Random.insideUnitCircle * shakeAmount;
            return;
        }

        MoveUnit();
    }

    public abstract void MoveUnit();
    public abstract void UpdateShipVariables();   



    


    /// <summary>
    /// Turns true if unit is warping, and false if unit is not warping
    /// </summary>
    /// <param name="isWarping"></param>
    public void IsWarping(bool isWarping)
    {
        this.isWarping = isWarping;         
    }


    public void Stun()
    {
        isStunned = true;
    }

    public void EndStun()
    {
        isStunned = false;
    }






    /// <summary>
    /// Turns true if unit is being push, and moves towards x position every fixed update until position is reached
    /// </summary>
    /// <param name="targetPos"></param>
    public void SonicWavePush(Vector3 targetPos)
    {
        // Suction takes priority, so a push that arrives during suction is dropped.
        if (isSucking)
        {
            return;
        }

        pushTargetPos = targetPos;
        isPushing = true;
    }
    
    private void PushUnit()
    {
        if (Vector3.Distance(unitTransform.position, pushTargetPos) > 0.5f)
        {
            // The unit moves 3 × fixedDeltaTime of the remaining gap per step, which is 6% at
            // 0.02. It slows as it nears the target and stops once within 0.5 units.
            unitTransform.position = Vector2.Lerp(unitTransform.position, pushTargetPos, 3 * Time.fixedDeltaTime);
        }
        else
        {
            isPushing = false;
        }
    }





    public void StartBlackHoleSuck(Vector3 suckTargetPos, float suckForce)
    {
        this.suckTargetPos = suckTargetPos;
        this.suckForce = suckForce;
        
        isSucking = true;
    }

    public void StopBlackHoleSuck()
    {
        isSucking = false;
    }

    void SuckUnit()
    {
        // There is no arrival check. Suction goes on until StopBlackHoleSuck is called.
        unitTransform.position = Vector2.Lerp(unitTransform.position, suckTargetPos, suckForce * Time.fixedDeltaTime);
    }
}
