/*
 * Keeps the cores around its own core clocked while the turret is active, and releases them when
 * it is stunned, disabled or destroyed. The surrounding cores are looked up again on each set or
 * refresh. The old list is unclocked before the new one is clocked, so a core that leaves the
 * neighbourhood is released. Stun and destroy also ask PlayerCoresManager to refresh the current
 * core so the change takes effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClockingTurretController : TurretController
{
    private bool isTurretActive = true;

    private RepairCore repairCore;
    private float repairAmountPerSec;
    private List<CoreController> clockedCoresList;
    private GameObject turretRangeObject;

    public override void StunTurret(bool isStunned)
    {
        isTurretActive = !isStunned;

        if (isStunned)
            UnClockCores();
        else
            ClockCores();

        PlayerCoresManager.Instance.RefreshCores(coreController.GetCurrentCore());
    }
    public override void DisableTurret()
    {
        isTurretActive = false;
        UnClockCores();
    }
    public override void ActivateTurret()
    {
        isTurretActive = true;
        ClockCores();
    }

    public override void SetTurret(Core core)
    {
        // On the first set the list does not exist yet, so there is nothing to unclock.
        if (clockedCoresList != null)
            UnClockCores();

        isTurretActive = true;
        clockedCoresList = new List<CoreController>();
        RefreshClockedCores();
    }
    public override void PreviewTurret(Core core, bool showPreview = false)
    {
        base.PreviewTurret(core, showPreview);

        if (turretRangeObject == null)
            turretRangeObject = MasterPool.CreateNew(PrefabTypes.Range_Clock, transform.parent);

        turretRangeObject.SetActive(showPreview);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();

        RefreshClockedCores();
    }
    private void RefreshClockedCores()
    {
        UnClockCores();
        clockedCoresList = coreController.GetBuilder().GetSurroundingCoreControllers(coreController);
        ClockCores();
    }

    public void ClockCores()
    {
        // While inactive the list is kept but not clocked; ActivateTurret or the end of a stun
        // clocks it later.
        if (!isTurretActive)
            return;

        foreach (var item in clockedCoresList)
        {
            if (item != null)
                item.ClockCore();
        }
    }
    public void UnClockCores()
    {
        foreach (var item in clockedCoresList)
        {
            if (item != null)
                item.UnClockCore();
        }
    }

    public override void DestroyTurret()
    {
        UnClockCores();
        PlayerCoresManager.Instance.RefreshCores(coreController.GetCurrentCore());
    }
}
