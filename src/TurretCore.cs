/*
 * Base core for turret-like assets. It spawns the turret prefab as a child of the CoreController
 * and forwards preview, build, art, stun, enable, refresh and destroy calls to the
 * TurretController on that spawned object. Each forwarding call does nothing when the object has
 * not been spawned, and the null-conditional skips objects without a TurretController. Subclasses
 * mostly add data and chip highlighting while inheriting this routing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Turret Core", menuName = "ScriptableObjects/New Core/Turret Core")]
public class TurretCore : Core
{
    [Space]
    public Turret coreTurret                    = null;

    #region Core Functions
    public override void SpawnCoreObject(CoreController coreController)
    {
        // Leaves the controller without a core object, which turns every later forwarding call
        // into a no-op.
        if (coreTurret == null)
        {
            return;
        }

        coreController.SetCoreObject(Instantiate(coreTurret.turretObject, coreController.transform));
    }

    public override void PreviewCore(CoreController coreController, bool showPreview = false)
    {
        if (coreController.GetCoreObject() != null)
        {
            // The core passes itself so the controller can read the concrete subclass's settings.
            coreController.GetCoreObject().GetComponent<TurretController>()?.PreviewTurret(this, showPreview);
        }
    }

    public override void BuildCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.BuildTurret(coreController, this);
        }
    }

    public override void DisableCoreArt(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.DisableTurretArt();
        }
    }

    public override void DestroyCore(CoreController coreController)
    {
        // Scraps drop first, then the turret runs its own teardown, such as a fuel tank
        // unregistering its capacity.
        base.DestroyCore(coreController);

        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.DestroyTurret();
        }
    }

    public override void DisableCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.DisableTurret();
        }
    }

    public override void StunCore(CoreController coreController, bool isStunned)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.StunTurret(isStunned);
        }
    }

    public override void ActivateCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.ActivateTurret();
        }
    }

    /// <summary>
    /// Replaces the base version entirely, and isChipable plays no part in refreshing turrets.
    /// </summary>
    public override void RefreshCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<TurretController>()?.RefreshTurret();
        }
    }

    public override Sprite GetCoreSprite()
    {
        // Requires coreTurret to be assigned.
        return coreTurret.turretSprite;
    }
    #endregion
}
