/*
 * Steers one patrol ship toward its formation slot, which is a fixed offset from the squad anchor
 * moved by AIPatrolMovement. The offset is captured when the squad links the ship through
 * SetAIPatrolMovement. MoveUnit then turns the ship so its local right axis faces the slot, and it
 * moves along that axis. Turning and forward speed trade off against the heading error. All rates
 * come from enginePower in UpdateShipVariables, which also tells the squad to recompute its speed.
 */
using UnityEngine;

public class AIPatrolUnitMovement : AIUnitMovement
{
    private AIPatrolMovement aIPatrolMovement = default;

    /// <summary>
    /// Distance from the slot below which the ship stops steering.
    /// </summary>
    private float stoppingDis = .5f;

    /// <summary>
    /// Heading error in degrees above which the ship turns in place and sheds forward speed.
    /// </summary>
    private float accelerationAngleLimit = 60;

    private bool turningClockwise = default;

    private Vector3 offset = default;

    /// <summary>
    /// Reading gives the world slot position, the anchor position plus the stored offset. Assigning
    /// stores the value as the offset itself.
    /// </summary>
    private Vector3 targetPos { get => offset + aIPatrolMovement.transform.position; set => offset = value; }

    private float currentMovingSpeed = default;
    private float movingAcceleration = default;
    private float movingDeceleration = default;
    private float maxRotSpeed = default;
    private float currentRotSpeed = default;
    private float rotAcceleration = default;
    private float rotDeceleration = default;

    public void SetAIPatrolMovement(AIPatrolMovement aIPatrolMovement)
    {
        this.aIPatrolMovement = aIPatrolMovement;
        // Records the ship's current offset from the anchor, so the squad keeps its existing
        // shape.
        targetPos = transform.position - aIPatrolMovement.transform.position;
    }

    public override void MoveUnit()
    {
        if (aIPatrolMovement == null)
        {
            return;
        }

        if (Vector3.Distance(transform.position, targetPos) < stoppingDis)
        {
            return;
        }

        if (isStunned || isPushing)
        {
            return;
        }

        Vector3 direction = transform.position - targetPos;

        // Angle of the vector from the ship toward its slot, so the rotation turns the local x
        // axis toward the slot. The Translate along Vector2.right below relies on this.
        Quaternion lookRot = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180, Vector3.forward);

        Vector3 crossProduct = Vector3.Cross(transform.rotation * Vector3.up, lookRot * Vector3.up);
        // Records whether the needed turn is clockwise, from the sign of the cross product of the
        // current and target up vectors.
        turningClockwise = crossProduct.z < 0;

        float angle = Quaternion.Angle(transform.rotation, lookRot);
        if (angle > accelerationAngleLimit)
        {
            currentRotSpeed = Mathf.Lerp(currentRotSpeed, maxRotSpeed, rotAcceleration * Time.fixedDeltaTime);

            currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, 0, movingDeceleration * Time.fixedDeltaTime);
        }
        else
        {
            // Below the limit, rotation speed scales with the error and forward speed with its
            // complement. At 30 degrees of error, both targets are half of maxRotSpeed and
            // enginePower.
            float targetRotSpeed = ((angle / accelerationAngleLimit)) * maxRotSpeed;
            currentRotSpeed = Mathf.Lerp(currentRotSpeed, targetRotSpeed, rotDeceleration * Time.fixedDeltaTime);

            float targetMovingSpeed = (1 - (angle / accelerationAngleLimit)) * enginePower;
            currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, targetMovingSpeed, movingAcceleration * Time.fixedDeltaTime);
        }

        transform.Translate(Vector2.right * currentMovingSpeed * Time.fixedDeltaTime);

        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRot, currentRotSpeed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Joining through AddShip also triggers UpdateMovingSpeed, which calls SetAIPatrolMovement and
    /// captures this ship's formation offset.
    /// </summary>
    public void SetEnemySquad(AIPatrolMovement squad)
    {
        aIPatrolMovement = squad;
        if (aIPatrolMovement != null)
        {
            aIPatrolMovement.AddShip(this);
        }
    }

    /// <summary>
    /// With enginePower 4, movement acceleration and deceleration are 2, maxRotSpeed is 100 degrees
    /// per second, and rotation acceleration is 12.5.
    /// </summary>
    public override void UpdateShipVariables()
    {
        movingAcceleration = enginePower / 2;
        movingDeceleration = enginePower / 2;
        maxRotSpeed = enginePower * 25;
        rotAcceleration = maxRotSpeed / 8;
        rotDeceleration = maxRotSpeed / 8;

        if (aIPatrolMovement != null)
        {
            // A changed engine power can change the slowest ship, so the squad speed is
            // recomputed.
            aIPatrolMovement.UpdateMovingSpeed();
        }
    }
}
