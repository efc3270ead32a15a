/*
 * Base class for turrets. BuildTurret caches the core controller and its chip container, shows the
 * core's sprite on the body renderer and then passes the core, cast to TurretCore, to the subclass
 * through SetTurret. Subclasses supply disable, stun, activate and destroy behaviour.
 * GetBarrelTransform returns the next barrel when a barrels controller is set and the turret's own
 * transform otherwise, and RefreshTurret reads the chip container again and reports its chip count
 * to an achievement.
 */
using UnityEngine;

public abstract class TurretController : MonoBehaviour
{
    protected Transform targetTransform;
    protected Transform turretTransform;
    private SpriteRenderer turretBodySprite;

    protected CoreController coreController;
    protected ChipsContainer turretChipsContainer;

    protected bool IsPlayerControlled;

    protected TurretBarrelsController turretBarrelsController;

    public abstract void DisableTurret();
    public abstract void StunTurret(bool isStunned);
    public abstract void ActivateTurret();
    public abstract void SetTurret(Core core);
    public abstract void DestroyTurret();

    private void OnEnable()
    {
        // The renderer is fetched on enable, and PreviewTurret and BuildTurret fetch it again if
        // they run first.
        turretBodySprite = GetComponent<SpriteRenderer>();
    }

    public virtual void SetIsPlayerControlled(bool IsPlayerControlled = true)
    {
        this.IsPlayerControlled = IsPlayerControlled;
    }

    public virtual void PreviewTurret(Core core, bool showPreview = false)
    {
        if (turretBodySprite == null)
        {
            turretBodySprite = GetComponent<SpriteRenderer>();
        }

        turretBodySprite.sprite = core.GetCoreSprite();
    }

    public virtual void BuildTurret(CoreController coreController, Core core)
    {
        this.coreController = coreController;
        turretChipsContainer = coreController.GetChipsContainer();

        // The cast throws InvalidCastException for any core that is not a TurretCore.
        TurretCore InCore = (TurretCore)core;

        if (turretBodySprite == null)
        {
            turretBodySprite = GetComponent<SpriteRenderer>();
        }

        turretBodySprite.sprite = InCore.GetCoreSprite();
        // turretTransform is set only here, so GetBarrelTransform without barrels returns null
        // until BuildTurret has run.
        turretTransform = transform;

        // SetTurret runs last so subclasses see the cached controller, chip container and
        // transform.
        SetTurret(InCore);
    }

    public void DisableTurretArt()
    {
        turretBodySprite.sprite = null;
    }

    public Transform GetBarrelTransform()
    {
        if (turretBarrelsController != null)
        {
            return turretBarrelsController.GetNextBarrel();
        }
        else
        {
            return turretTransform;
        }
    }

    public virtual void RefreshTurret()
    {
        // This needs BuildTurret first, since coreController is set only there.
        turretChipsContainer = coreController.GetChipsContainer();

        if (turretChipsContainer != null)
        {
            // The null-conditional skips the achievement call when no manager instance exists.
            GameAchievementsManager
                .Instance?
                .Complete_SUPERWEAPON(turretChipsContainer.GetChipsCount());
        }
    }
}
