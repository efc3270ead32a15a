/*
 * Runs the boost fuel supply. Capacity is the sum of the registered FuelTankContoller tanks, fuel
 * drains while boosting and refills otherwise, and each change is pushed to the tanks as a
 * fraction. Setup must run before StartUsingEngine, because it fetches the AudioManager and
 * PlayerMovement that call uses. FixedUpdate steps the states: nothing happens until a tank
 * exists, an emptied supply waits out fuelRechargeDelay, and after that each step subtracts
 * fuelConsumptionRate while boosting or adds fuelRechargeRate while recharging. Both rates are
 * fixed amounts per physics step, not scaled by time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerEngineBoostController : SceneSingleton<PlayerEngineBoostController>
{
    private AudioSource enginesAudioSource;

    // contract
    private float fuelRechargeRate;
    private float fuelRechargeDelay;
    private float fuelConsumptionRate;
    private float boostEnginePower;
    // generate
    private float currentFuelCapacity;
    private float maxFuelCapacity;
    private bool canRecharge;
    private bool canActivate;
    private bool engineActive = false;
    private bool CanConsume;
    
    private float delayTimer;

    private List<FuelTankContoller> fuelTankContollersList = new List<FuelTankContoller>();

    PlayerMovement playerMovement;
    AudioManager audioManager;



    public void Setup()
    {
        audioManager = AudioManager.Instance;
        fuelRechargeRate = PlayerDataStore.GetFuelRechargeRate();
        fuelConsumptionRate = PlayerDataStore.GetFuelConsumptionRate();
        fuelRechargeDelay = PlayerDataStore.GetFuelRechargeDelay();
        boostEnginePower = PlayerDataStore.Instance.GetBoostEnginePower();
        playerMovement = GetComponent<PlayerMovement>();
    }
    /// <summary>
    /// Adding the same tank twice changes nothing, but the tutorial call runs on every call.
    /// </summary>
    public void AddFuelTankContoller(FuelTankContoller fuelTankContoller)
    {
        TutorialMenuController.Instance.ShowBoostTutorial();

        if (!fuelTankContollersList.Contains(fuelTankContoller))
        {
            fuelTankContollersList.Add(fuelTankContoller);

            maxFuelCapacity += fuelTankContoller.GetFuelCapacity();

            engineActive = true;

            UpdateFuel();
        }
    }
    public void RemoveFuelTankContoller(FuelTankContoller fuelTankContoller, float fuelCapacity)
    {
        if (!fuelTankContollersList.Contains(fuelTankContoller))
        {
            return;
        }

        // Keeps the fill fraction. With 50 of 100 and a 40 tank removed, 30 of 60 remains.
        float prevPercent = currentFuelCapacity / maxFuelCapacity;
        maxFuelCapacity -= fuelCapacity;
        fuelTankContollersList.Remove(fuelTankContoller);

        // With the last tank gone, fuel drops to zero and FixedUpdate stops running the supply.
        if (maxFuelCapacity == 0)
        {
            currentFuelCapacity = 0;
            engineActive = false;
        }
        else
        {
            currentFuelCapacity = maxFuelCapacity * prevPercent;
        }
  
        UpdateFuel();
        
    }
    public void UpdateFuelTankCapacity()
    {
        maxFuelCapacity = 0;
        foreach (FuelTankContoller f in fuelTankContollersList)
        {
            maxFuelCapacity += f.GetFuelCapacity();
        }

        UpdateFuel();
    }

    public void UpdateBoostEngine(float boostEnginePower)
    {
        this.boostEnginePower = boostEnginePower;
    }
    /// <summary>
    /// Clamps to capacity and pushes the fraction to the tanks. When not boosting, it recomputes
    /// canRecharge, so refilling stops at full and resumes on the step after boosting ends.
    /// </summary>
    void UpdateFuel()
    {
        if (currentFuelCapacity >= maxFuelCapacity)
        {
            currentFuelCapacity = maxFuelCapacity;
        }

        UpdateFuelTanks(currentFuelCapacity / maxFuelCapacity);

        if (currentFuelCapacity <= 0)
        {
            DisableEngine();
        }
        else
        {
            if (CanConsume)
            { }
            else
            {
                canRecharge = currentFuelCapacity < maxFuelCapacity;
            }
        }
    }
    void UpdateFuelTanks(float percent)
    {
        foreach (FuelTankContoller f in fuelTankContollersList)
        {
            f.SetFuelPercent(percent);
        }
    }
    /// <summary>
    /// An empty supply ends the boost and starts the cooldown. CanUseEngine stays false while fuel
    /// is zero, so a new boost cannot start until recharging adds fuel.
    /// </summary>
    void DisableEngine()
    {
        currentFuelCapacity = 0;
        canRecharge = false;

        StopUsingEngine();

        UpdateFuelTanks(0);

        StartEngineDelay();
    }

    void StartEngineDelay()
    {
        delayTimer = Time.time + fuelRechargeDelay;
        canRecharge = false;
        canActivate = true;
    }
    void ActivateEngine()
    {
        canRecharge = true;
        canActivate = false;
    }
    void FixedUpdate()
    {
        if (!engineActive)
        {
            return;
        }

        // During the cooldown fuel neither drains nor refills. Once delayTimer has passed,
        // ActivateEngine turns recharging back on.
        if (canActivate)
        {
            if (delayTimer < Time.time)
            {
                ActivateEngine();
            }

            return;
        }

        if (CanConsume)
        {
            currentFuelCapacity -= fuelConsumptionRate;
        }
        else if (canRecharge)
        {
            currentFuelCapacity += fuelRechargeRate;
        }

        UpdateFuel();
    }

    bool CanUseEngine()
    {
        return engineActive && currentFuelCapacity > 0;
    }

    public void StartUsingEngine()
    {
        if(!CanUseEngine())
        {
            return;
        }

        // One looped sound per boost; StopUsingEngine stops it and clears the reference so the
        // next boost starts a new one.
        if (enginesAudioSource == null)
        {
            enginesAudioSource = audioManager.PlaySFX(AudioClipTypes.HQ_Engine_Boost);
        }





        canRecharge = false;
        // A repeated start while boosting adds the boost power only once.
        if (!CanConsume)
        {
            playerMovement.ActivateEngineBoost(boostEnginePower);
        }
        CanConsume = true;
    }
    public void StopUsingEngine()
    {
        if (enginesAudioSource != null)
        {
            audioManager.StopLoopedAudioSource(enginesAudioSource);
            enginesAudioSource = null;
        }

        if (CanConsume)
        {
            // deactivate engine boost
            playerMovement.deactivateEngineBoost();
        }
        CanConsume = false;
    }
}
