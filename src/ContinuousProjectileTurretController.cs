/*
 * Drives a single continuous projectile object that SetTurret creates and parents to the turret,
 * then switches on and off rather than spawning per shot. ShootTurret turns it on while firing and
 * off otherwise. The first firing call starts one looped fire sound, and stopping ends it. Range
 * changes from refreshes, chips or range upgrades are pushed to the projectile controller.
 */
using UnityEngine;

public class ContinuousProjectileTurretController : ProjectileTurretController
{
    private GameObject projectileObject;
    private ContinuousProjectileContoller continuousProjectileContoller;

    private AudioSource projectileAudioSource;

    public override void DestroyTurret()
    {
        base.DestroyTurret();

        if (projectileAudioSource != null)
        {
            projectileAudioSource.Stop();
            projectileAudioSource = null;
        }
    }

    public override void DisableTurret()
    {
        base.DisableTurret();

        StopProjectile();
    }

    public override void SetTurret(Core core)
    {
        base.SetTurret(core);

        SetUpProjectile();
    }

    private void SetUpProjectile()
    {
        projectileObject = MasterPool.CreateNew(turretProjectile.projectilePrefab);

        projectileObject.transform.parent = transform;
        projectileObject.transform.localRotation = Quaternion.identity;

        Vector2 barrelOffset = GetBarrelTransform().localPosition;
        // Places the projectile one unit above the barrel's local position along the turret's y
        // axis.
        barrelOffset.y += 1;
        projectileObject.transform.localPosition = barrelOffset;

        continuousProjectileContoller = projectileObject.GetComponent<ContinuousProjectileContoller>();
        continuousProjectileContoller.SetProjectile(turretProjectile, turretTargetDetectionType, null);
        continuousProjectileContoller.UpdateRange(turretCore.GetTurretRange(0));

        // Starts deactivated until the first firing call.
        StopProjectile();
    }

    public override void ShootTurret(bool isFiring)
    {
        if (isFiring)
            FireProjectile();
        else
            StopProjectile();
    }

    public override GameObject FireProjectile()
    {
        // The null check keeps repeated firing calls from stacking sounds; the source is cleared
        // only when firing stops or the turret is destroyed.
        if (projectileAudioSource == null)
            projectileAudioSource = audioManager.PlaySFX(fireAudioClipType, turretTransform.position);

        continuousProjectileContoller.ActivatePorjectile();
        return null;
    }
    public void StopProjectile()
    {
        if (projectileAudioSource != null)
        {
            audioManager.StopLoopedAudioSource(projectileAudioSource);
            projectileAudioSource = null;
        }

        continuousProjectileContoller.DeactivatePorjectile();
    }

    public override void RefreshTurret()
    {
        base.RefreshTurret();
        continuousProjectileContoller.UpdateProjectileChipsContainer(turretChipsContainer);
        // With the Mammoth chip, ChipsDataStore widens the range by the chip's level; otherwise
        // the plain turret range is used.
        if (continuousProjectileContoller.IsChipActive(ChipTypes.Mammoth))
            continuousProjectileContoller.UpdateRange(ChipsDataStore.Instance.GetMammothArea(turretRange, turretChipsContainer.GetChipLevel(ChipTypes.Mammoth)));
        else
            continuousProjectileContoller.UpdateRange(turretRange);

    }

    public override void UpdateRange(float percent)
    {
        base.UpdateRange(percent);
        continuousProjectileContoller.UpdateRange(turretRange);
    }
}
