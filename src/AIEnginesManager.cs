/*
 * Turns engine groups on and off from the direction the object actually moved during each physics
 * step. Horizontal and vertical motion are tracked separately through two properties. Their
 * setters act only when the value changes, so each engine gets SetEngineState only when a
 * direction flips. Motion toward +x maps to Left, lighting the left engines, and motion toward -x
 * lights the right engines. The vertical axis follows the same mirrored pattern, with +y lighting
 * the down engines.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEnginesManager : MonoBehaviour
{
    #region Enums

    public enum MovingDirection
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4
    }

    #endregion

    #region Fields

    [Header("Engines")]
    private MovingDirection _movingRight;
    private MovingDirection _movingUp;
    [SerializeField]
    private List<Engine> leftEngines;
    [SerializeField]
    private List<Engine> rightEngines;
    [SerializeField]
    private List<Engine> upEngines;
    [SerializeField]
    private List<Engine> downEngines;

    private Vector3 lastMoveDirection;
    private Vector3 previousPosition;

    #endregion

    #region Properties

    private MovingDirection movingRight
    {
        get
        {
            return _movingRight;
        }
        set
        {
            // Assigning the same direction again does nothing, so engines are not reset on every
            // step.
            if (_movingRight != value )
            {
                _movingRight = value;
                
                // None switches off both engines of the axis.
                if ( _movingRight == MovingDirection.None)
                {
                    UpdateEnginesStates(leftEngines, false);
                    UpdateEnginesStates(rightEngines, false);
                    return;
                }
                if ( _movingRight == MovingDirection.Right )
                {
                    UpdateEnginesStates( leftEngines, false );
                    UpdateEnginesStates( rightEngines, true );

                    return;
                }

                if ( _movingRight == MovingDirection.Left )
                {
                    UpdateEnginesStates( leftEngines, true );
                    UpdateEnginesStates( rightEngines, false );
                    return;
                }
            }

        }
    }


    private MovingDirection movingUp
    {
        get
        {
            return _movingUp;
        }
        set
        {
            if ( _movingUp != value )
            {
                _movingUp = value;

                if ( _movingUp == MovingDirection.None )
                {
                    UpdateEnginesStates( downEngines, false );
                    UpdateEnginesStates( upEngines, false );
                    return;
                }
                if ( _movingUp == MovingDirection.Up )
                {
                    UpdateEnginesStates( downEngines, false );
                    UpdateEnginesStates( upEngines, true );

                    return;
                }

                // Each setter handles only its own axis's values; any other value is stored
                // without changing engines.
                if ( _movingUp == MovingDirection.Down )
                {
                    UpdateEnginesStates( downEngines, true );
                    UpdateEnginesStates( upEngines, false );
                    return;
                }
            }

        }
    }

    #endregion

    #region Methods

    private void FixedUpdate()
    {
        // The direction comes from the position change since the last step. With no movement,
        // normalized gives a zero vector, which sets both axes to None.
        lastMoveDirection = ( transform.position - previousPosition).normalized;
        previousPosition = transform.position;

        // For example, a move from (0,0) to (1,-1) sets horizontal to Left and vertical to Up.
        if ( lastMoveDirection.x > 0 )
        {
            movingRight = MovingDirection.Left;
        }
        else if ( lastMoveDirection.x < 0 )
        {
            movingRight = MovingDirection.Right;
        }
        else
        {
            movingRight = MovingDirection.None;
        }

        if ( lastMoveDirection.y > 0 )
        {
            movingUp = MovingDirection.Down;
        }
        else if ( lastMoveDirection.y < 0 )
        {
            movingUp = MovingDirection.Up;
        }
        else
        {
            movingUp = MovingDirection.None;
        }
    }



    /// <summary>
    /// All engines in the list receive the same state.
    /// </summary>
    private void UpdateEnginesStates( List<Engine> enginesList, bool state )
    {
        for ( int i = 0; i < enginesList.Count; i++ )
        {
            enginesList[i].SetEngineState( state );
        }
    }
    #endregion


}
