/*
 * Moves the player ship from directional input and drives its engine visuals. The Move*Clicked
 * methods turn key presses into HorDir and VerDir values between -1 and 1. They also switch on the
 * engines in the list opposite to the pressed direction. Each frame while isMoving is set, Update
 * eases the current velocity toward those directions. It eases the engine power toward
 * targetEnginePower and moves the transform. The boost methods raise or restore targetEnginePower
 * and toggle the boost state on every registered engine. Setup must run first, because it loads
 * the power and acceleration values from PlayerDataStore.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : SceneSingleton<PlayerMovement> {
    /// <summary>
    /// This is the power Update eases toward: base engine power plus any active boost.
    /// </summary>
    private float targetEnginePower;
    private float enginePower;
    /// <summary>
    /// Power actually applied this frame. It lags targetEnginePower through a Lerp.
    /// </summary>
    private float currentEnginePower;
    private float lerpingSpeed = 2f;
    private float accPower;
    private float deaccPower;
    private float currentHorSpeed;
    private float currentVerSpeed;
    private InputDataStore inputDataStore;
    [HideInInspector]
    public bool isMoving;
    private float boostEnginePower;
    private float HorDir, VerDir;
    private bool isMoveUpClicked, isMoveDownClicked, isMoveLeftClicked, isMoveRightClicked;
    private List<Engine> enginesUpList = new List<Engine>(), enginesDownList = new List<Engine>(), enginesLeftList = new List<Engine>(), enginesRightList = new List<Engine>();
    /// <summary>
    /// Each list's last applied on/off state, so engines are only told when it changes, and new
    /// engines can copy it.
    /// </summary>
    private bool enginesUpState, enginesDownState, enginesLeftState, enginesRightState, prevBoostState;

    public void Setup() {
        inputDataStore = Singleton<InputDataStore>.Instance;
        enginePower = Singleton<PlayerDataStore>.Instance.GetEnginePower();
        accPower = PlayerDataStore.GetAccelrationPower();
        deaccPower = PlayerDataStore.GetDeaccelrationPower();
        targetEnginePower = enginePower;

        HorDir = 0;
        VerDir = 0;
    }

    private void Update() {
        if (isMoving) {

            float hor = HorDir;
            float ver = VerDir;


            // The step per frame is enginePower × deltaTime, scaled by accPower while a key is
            // held and deaccPower while released. For example, 5 × 0.02 × 2 moves the speed 0.2
            // toward its target, reaching 1 in 5 frames.
            float horSpeed = enginePower * Time.deltaTime;
            if (hor == 0) {
                horSpeed *= deaccPower;
            }
            else {
                horSpeed *= accPower;
            }

            float verSpeed = enginePower * Time.deltaTime;
            if (ver == 0) {
                verSpeed *= deaccPower;
            }
            else {
                verSpeed *= accPower;
            }

            currentVerSpeed = Mathf.MoveTowards(currentVerSpeed, ver, verSpeed);
            currentHorSpeed = Mathf.MoveTowards(currentHorSpeed, hor, horSpeed);

            Vector3 speed = new Vector3(currentHorSpeed, currentVerSpeed, 0);
            // Holding two directions gives (1, 1) with magnitude about 1.41. Normalizing makes it
            // (0.71, 0.71), so diagonal travel is not faster.
            if (speed.magnitude > 1) {
                speed = speed.normalized;
            }

            // Each frame closes lerpingSpeed × deltaTime of the remaining gap, for example 4% at 2
            // and 0.02 s. Boost changes therefore ramp in and out smoothly.
            currentEnginePower = Mathf.Lerp(currentEnginePower, targetEnginePower, lerpingSpeed * Time.deltaTime);
            transform.position += speed * currentEnginePower * Time.deltaTime;
        }
    }

    public void ActivateEngineBoost(float boostEnginePower) {
        this.boostEnginePower = boostEnginePower;
        // The boost is added on top of the current target. deactivateEngineBoost resets the target
        // to plain enginePower.
        targetEnginePower += boostEnginePower;

        SetEnginesBoostState(true);
    }

    public void deactivateEngineBoost() {
        boostEnginePower = 0;
        targetEnginePower = enginePower;

        SetEnginesBoostState(false);
    }

    public void UpdateEngine(float enginePower) {
        this.enginePower = enginePower;

        // The net effect makes targetEnginePower the new enginePower plus the boost currently
        // held.
        targetEnginePower -= boostEnginePower;
        targetEnginePower = enginePower;
        targetEnginePower += boostEnginePower;
    }

    public void MoveUpClicked(bool down) {
        // A repeated report of the same key state returns early, so VerDir is not counted twice.
        if (isMoveUpClicked == down) { return; }

        // Up and down are counted against each other. Holding both leaves VerDir at 0, and
        // releasing one restores the other's direction.
        if (down) { VerDir++; }
        else { VerDir--; }

        // Pressing up fires the down-facing engines, which push the ship upward.
        enginesDownState = SetEnginesState(enginesDownList, enginesDownState, down);
        VerDir = Mathf.Clamp(VerDir, -1, 1);

        isMoveUpClicked = down;
    }

    public void MoveDownClicked(bool down) {
        if (isMoveDownClicked == down) { return; }

        if (down) { VerDir--; }
        else { VerDir++; }

        // Pressing down fires the up-facing engines.
        enginesUpState = SetEnginesState(enginesUpList, enginesUpState, down);
        VerDir = Mathf.Clamp(VerDir, -1, 1);

        isMoveDownClicked = down;
    }

    public void MoveLeftClicked(bool down) {
        if (isMoveLeftClicked == down) { return; }

        if (down) { HorDir--; }
        else { HorDir++; }

        // Pressing left fires the right-facing engines.
        enginesRightState = SetEnginesState(enginesRightList, enginesRightState, down);
        HorDir = Mathf.Clamp(HorDir, -1, 1);

        isMoveLeftClicked = down;
    }

    public void MoveRightClicked(bool down) {
        if (isMoveRightClicked == down) { return; }

        if (down) { HorDir++; }
        else { HorDir--; }

        // Pressing right fires the left-facing engines.
        enginesLeftState = SetEnginesState(enginesLeftList, enginesLeftState, down);
        HorDir = Mathf.Clamp(HorDir, -1, 1);

        isMoveRightClicked = down;
    }


    /// <summary>
    /// Engines are touched only when the state changes. The new state is returned so the caller can
    /// store it as the list's latest state.
    /// </summary>
    public bool SetEnginesState(List<Engine> enginesList, bool prevState, bool newState) {
        if (prevState != newState) {
            for (int i = enginesList.Count - 1; i >= 0; i--) {
                enginesList[i].SetEngineState(newState);
            }
        }
        return newState;
    }

    /// <summary>
    /// Applies the state to every engine in the list, with no change check.
    /// </summary>
    public void UpdateEnginesStates(List<Engine> enginesList, bool state) {
        for (int i = enginesList.Count - 1; i >= 0; i--) {
            enginesList[i].SetEngineState(state);
        }
    }

    public void SetEnginesBoostState(bool newState) {
        // prevBoostState stops repeated boost calls from re-sending the same state to all four
        // lists.
        if (prevBoostState != newState) {
            prevBoostState = newState;
            for (int i = enginesUpList.Count - 1; i >= 0; i--) {
                enginesUpList[i].SetEngineBoostState(newState);
            }

            for (int i = enginesDownList.Count - 1; i >= 0; i--) {
                enginesDownList[i].SetEngineBoostState(newState);
            }

            for (int i = enginesLeftList.Count - 1; i >= 0; i--) {
                enginesLeftList[i].SetEngineBoostState(newState);
            }

            for (int i = enginesRightList.Count - 1; i >= 0; i--) {
                enginesRightList[i].SetEngineBoostState(newState);
            }
        }
    }

    public void AddEngine(GameObject engine, Vector3 direction) {
        // The direction must equal one of the four unit vectors exactly to match a list.
        if (Vector3.left.Equals(direction)) {
            enginesLeftList.Add(engine.GetComponent<Engine>());
            // The newly added engine takes the list's current state, so it matches engines already
            // firing.
            UpdateEnginesStates(enginesLeftList, enginesLeftState);
        }
        else if (Vector3.right.Equals(direction)) {
            enginesRightList.Add(engine.GetComponent<Engine>());
            UpdateEnginesStates(enginesRightList, enginesRightState);
        }
        else if (Vector3.up.Equals(direction)) {
            enginesUpList.Add(engine.GetComponent<Engine>());
            UpdateEnginesStates(enginesUpList, enginesUpState);
        }
        else if (Vector3.down.Equals(direction)) {
            enginesDownList.Add(engine.GetComponent<Engine>());
            UpdateEnginesStates(enginesDownList, enginesDownState);
        }
    }

    public void RemoveEngine(GameObject engine, Vector3 direction) {
        if (Vector3.left.Equals(direction)) {
            enginesLeftList.Remove(engine.GetComponent<Engine>());
        }
        else if (Vector3.right.Equals(direction)) {
            enginesRightList.Remove(engine.GetComponent<Engine>());
        }
        else if (Vector3.up.Equals(direction)) {
            enginesUpList.Remove(engine.GetComponent<Engine>());
        }
        else if (Vector3.down.Equals(direction)) {
            enginesDownList.Remove(engine.GetComponent<Engine>());
        }
        else {
            Debug.LogError("Didn't remove:" + engine.name + " from anywhere, direction: " + direction, engine);
        }
    }
}
