/*
 * Trader movement: MoveUnit pushes the ship along its local right axis at enginePower and turns it
 * toward its target by at most rotSpeed degrees per second. With no target, or within 0.5 of it,
 * the ship stops and its engines are switched off.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraderUnitMovement : AIUnitMovement
{
    [SerializeField]
    private List<Engine> enginesList;
    [SerializeField]
    private bool engineIsOn;

    [Space]
    [Header("Movement")]
    [SerializeField]
    private Transform targetTransform;
    [SerializeField]
    private float rotSpeed;

    /// <summary>
    /// Empty override; no ship variables are refreshed here.
    /// </summary>
    public override void UpdateShipVariables()
    {
    }

    public override void MoveUnit()
    {
        bool move = true;
        if(targetTransform == null)
        {
            move = false;
        } else if(Vector3.Distance(transform.position, targetTransform.position) < 0.5f)
        {
            move = false;
        }

        // Engines are switched only when the moving state changes, not on every call.
        if (!move)
        {
            if (engineIsOn)
            {
                foreach (Engine engine in enginesList)
                {
                    engine.SetEngineState(false);
                }
                engineIsOn = false;
            }
            return;
        }
        else if(!engineIsOn) {
            foreach (Engine engine in enginesList)
            {
                engine.SetEngineState(true);
            }
            engineIsOn = true;
        }

        transform.Translate(Vector3.right * enginePower * Time.fixedDeltaTime);
        Vector3 vectorToTarget = transform.position - targetTransform.position;
        // The vector points from the target to the ship, so adding 180 flips the heading toward
        // the target. A target straight to the right gives atan2 = 180, plus 180 = 360, which
        // faces right.
        Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg + 180, Vector3.forward);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, q, rotSpeed * Time.fixedDeltaTime);
    }

    public void SetMoveTarget(Transform targetTransform)
    {
        this.targetTransform = targetTransform;
    }

    /// <summary>
    /// Needs SetMoveTarget to have been called first, since targetTransform is read without a null
    /// check.
    /// </summary>
    public void SnapToTarget()
    {
        transform.position = targetTransform.position;
    }
}
