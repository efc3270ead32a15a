/*
 * Swarming movement that also serves as the boss's IBossBoost. When heat control is allowed, each
 * heat percentage scales moving and rotation speed from enginePower. A boost tweens moving speed
 * up to enginePower + boostEnginePower and zeroes rotation, and ending the boost tweens it back.
 * Heat updates are ignored while a boost is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIBossUnitMovement : AISwarmingUnitMovement, IBossBoost
{
    AIBossUnit aIBossUnit;
    [SerializeField]
    List<Engine> enginesList;

    //Heat Speed
    [SerializeField] [Space] [Header("Heat Speed")]
    bool changeSpeedWithHeat;

    [SerializeField]
    float speedAfterTimerModifier;

    [SerializeField]
    private float boostEnginePower = 5;

    [SerializeField]
    private float speedDecreaseModifier = 0.75f;

    private bool isBoostOn;
    // Start is called before the first frame update
    void Start()
    {
        aIBossUnit = GetComponent<AIBossUnit>();
    }

    public void AllowChangeSpeedWithHeat()
    {
        changeSpeedWithHeat= true;
    }
    public void ChangeSpeed(float percent)
    {
        if (!changeSpeedWithHeat) { return; }

        // Skipping heat updates during a boost keeps the tween from being overwritten mid-boost.
        if (isBoostOn)
        {
            return;
        }

        // For example, enginePower 4 at percent 0.5 gives movingSpeed 2.
        movingSpeed = enginePower*percent;
        rotSpeed = enginePower* rotEngineModifier * percent;

        //If Boss Did not finish in thierTimer, increase speed.
        if (percent> 1)
        {
            movingSpeed *= speedAfterTimerModifier;
            rotSpeed *= speedAfterTimerModifier;
        }
    }

    public void ActivateBoost()
    {
        isBoostOn = true;
        TweenController.DOFloat(movingSpeed, enginePower + boostEnginePower, TweenDuration.Short, (speed) =>
        {
            movingSpeed = speed;
        });
        // With zero rotation speed, the heading stays locked for the whole boost.
        rotSpeed = 0;

        foreach (var engine in enginesList)
        {
            engine.SetEngineBoostState(true);
        }
    }

    /// <summary>
    /// Only a boss already marked active can boost.
    /// </summary>
    public bool CanBoost() => aIBossUnit.isBossActivated;

    public void DeactivateBoost()
    {
        isBoostOn = false;
        // The tween ends at plain enginePower, not at the last heat-scaled speed; the next heat
        // event sets speed again.
        TweenController.DOFloat(enginePower+boostEnginePower,enginePower, TweenDuration.Short, (speed) =>
        {
            movingSpeed = speed;
        });
        rotSpeed = enginePower * rotEngineModifier;

        foreach (var engine in enginesList)
        {
            engine.SetEngineBoostState(false);
        }
    }
}
