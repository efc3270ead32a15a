/*
 * Gives a core a pooled shield and passes turret events on to it. SetTurret takes a shield from
 * the pool only when none is held yet, and DestroyTurret returns it. Stun, disable and activate go
 * through SetTurretStunState, and RefreshTurret hands the current chips to the shield.
 */
using UnityEngine;

public class ShieldTurretController : TurretController
{
    ShieldController shieldController = null;
    GameObject turretRange = null;
    private bool isStunned;

    #region TurretBuilderState
    public override void DestroyTurret()
    {
        if (shieldController != null)
        {
            MasterPool.ReturnToPoolTransform(shieldController.gameObject, PrefabTypes.ShipSystem_Shield, false);

            // The shield achievement counter is lowered here under the same enemy-layer check that
            // raised it in SetTurret, so each counted shield comes off once.
            if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
            {
                Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.shieldCount, -1);
            }
        }
    }
    #endregion

    #region TurretEvents
    public override void StunTurret(bool isStunned)
    {
        // Repeated calls with the same state are ignored, so the shield only hears about changes.
        if (this.isStunned == isStunned) return;

        this.isStunned = isStunned;
        if (isStunned)
        {
            DisableTurret();
            return;
        }

        ActivateTurret();
    }

    public override void DisableTurret()
    {
        shieldController.SetTurretStunState(false);
    }

    public override void ActivateTurret()
    {
        shieldController.SetTurretStunState(true);
    }
    #endregion

    #region TurretInit
    public override void SetTurret(Core core)
    {
        // A later SetTurret with a different core keeps the shield built for the first one.
        if (shieldController == null)
        {
            shieldController = MasterPool.GetPos(PrefabTypes.ShipSystem_Shield, transform, Vector2.zero ).GetComponent<ShieldController>();
            shieldController.SetShield(this, (ShieldCore) core, coreController.GetCoreDetectionType());
            shieldController.enabled = true;

            if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
            {
                Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.shieldCount, 1);
            }
        }
    }

    public override void PreviewTurret(Core core, bool showPreview = false)
    {
        base.PreviewTurret(core, showPreview);
        ShieldCore shieldCore = (ShieldCore)core;

        if (turretRange == null)
        {
            turretRange = MasterPool.CreateNew(PrefabTypes.Range_Shield, transform);
        }

        if (showPreview)
        {
            // Each preview shows the range again and replays the grow tween from zero.
            turretRange.SetActive(true);
            TweenController.Scale(turretRange.transform, 0, shieldCore.ShieldRange, TweenDuration.Short);
            return;
        }

        turretRange.SetActive(false);
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();
        shieldController.RefreshShield(turretChipsContainer);
    }
    #endregion
}
