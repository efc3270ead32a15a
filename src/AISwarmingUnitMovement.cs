/*
 * Steers a swarming ship. Each fixed step it can move along its local right axis at movingSpeed,
 * and it always turns toward the target it was given. AISwarmingUnit decides whether the ship
 * moves, and UpdateShipVariables derives both speeds from enginePower.
 */
using UnityEngine;
/// <summary>
/// Contains the movement instructions for AI Swarming ships.
/// Controlled by AISwarmingUnit.
/// </summary>
public class AISwarmingUnitMovement : AIUnitMovement
{
    private Transform targetTransform;

    [SerializeField] protected float rotEngineModifier = 10;

    public float movingSpeed;
    [HideInInspector] public float rotSpeed;

    bool isMoving = false;

    public override void UpdateShipVariables()
    {
        movingSpeed = enginePower;
        // Degrees per second. For example, enginePower 3 with modifier 10 gives 30.
        rotSpeed = enginePower * rotEngineModifier;
    }

    public void SetMoveTarget(Transform targetTransform)
    {
        this.targetTransform = targetTransform;
    }

    public void SetIsMoving(bool isMoving)
    {
        this.isMoving = isMoving;
    }


    public override void MoveUnit()
    {
        if (isMoving)
        {
            Move();
        }
        
        RotateToTarget();
    }

    public void Move()
    {
        // Moving along local right means the ship travels in the direction it currently faces.
        transform.Translate(Vector3.right * movingSpeed * Time.fixedDeltaTime);
    }

    void RotateToTarget()
    {
        if (targetTransform == null)
        {
            return;
        }

        // rotate the ship to always face the target
        Vector3 vectorToTarget = this.transform.position - targetTransform.position;
        // The vector points from the target to the ship, so adding 180 degrees flips it toward the
        // target. With the target directly to the right, atan2 gives 180, and 180 + 180 = 360,
        // which faces right.
        Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg + 180, Vector3.forward);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, q, rotSpeed * Time.fixedDeltaTime);
    }

}
