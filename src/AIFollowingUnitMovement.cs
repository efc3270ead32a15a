/*
 * Moves the unit straight toward its target each MoveUnit call. The unit holds position inside
 * stoppingdDis and backs away at reduced speed inside runningAwayDistance.
 */
using UnityEngine;

public class AIFollowingUnitMovement : AIUnitMovement
{
    [SerializeField]
    protected float rotEngineModifier = 10;
    [SerializeField]
    private float stoppingdDis;
    [SerializeField]
    private float runningAwayDistance;
    [SerializeField]
    private float movingModifier;

    [SerializeField]
    private float movingBackSpeedPercent = 0.6f;

    Transform targetTransform;
    protected float movingSpeed;
    protected float rotSpeed;

    


    public override void UpdateShipVariables()
    {
        // Moving speed equals engine power, and rotation speed scales it by rotEngineModifier.
        movingSpeed = enginePower;
        rotSpeed = enginePower * rotEngineModifier;
    }

    public void SetMoveTarget( Transform targetTransform )
    {
        this.targetTransform = targetTransform;
    }

    public override void MoveUnit()
    {
        if ( targetTransform == null )
        {
            return;
        }

        var targetDis = Vector3.Distance( targetTransform.position, transform.position );

        movingModifier = 0;
        float speedModifier = movingSpeed;

        if( targetDis > stoppingdDis )
        {
            movingModifier = 1;
        }
         
        // This check comes after the approach check, so it overrides it. For example, with stop 5,
        // run 3 and distance 2, the unit moves back at 60% speed. Between 3 and 5 the modifier
        // stays 0.
        if ( targetDis < runningAwayDistance )
        {
            movingModifier = -1;
            speedModifier *= movingBackSpeedPercent;
        }

        Vector3 desDir = ( targetTransform.position - transform.position ).normalized;


        transform.Translate(desDir * movingModifier * speedModifier * Time.fixedDeltaTime);
    }
}
