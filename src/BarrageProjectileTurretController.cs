/*
 * Fires projectiles in barrages. A trigger that passes the base fire-rate timer arms a barrage.
 * Later ShootTurret calls keep firing until barrageProjectileCount shots are out, whether or not
 * isFiring is still true. With a zero barrageInterval the whole barrage goes out in one call with
 * one sound; otherwise one shot is fired per interval. The base cooldown restarts only when the
 * barrage ends.
 */
using UnityEngine;

public class BarrageProjectileTurretController : ProjectileTurretController
{
    private float barrageInterval = 0.1f;
    private int barrageProjectileCount = 10;
    private int projectilesFired = 0;
    private bool barrageActive = false;

    private float timerInterval;

    public override void SetTurret(Core core)
    {
        base.SetTurret(core);

        BarrageProjectileCore barrageProjectileCore = (BarrageProjectileCore)core;
        barrageInterval = barrageProjectileCore.barrageInterval;
        barrageProjectileCount = barrageProjectileCore.barrageProjectileCount;
        projectilesFired = 0;

        // A zero interval means FireAllProjectiles plays one sound for the whole barrage, so
        // per-projectile sounds are turned off.
        if (barrageInterval == 0)
            isPlayProjectileSound = false;
    }

    public override void ShootTurret(bool isFiring)
    {
        if (!barrageActive)
        {
            if (isFiring && TimeToShoot())
                FireBarrage();
        }
        else if (barrageInterval == 0)
        {
            FireAllProjectiles();
        }
        else if (TimeToShootProjectile())
        {
            FireProjectile();
        }
    }

    public void FireBarrage()
    {
        turretBarrelsController.ResetBarrels();
        projectilesFired = 0;
        barrageActive = true;
    }

    public void EndBarrage()
    {
        barrageActive = false;
        // The cooldown counts from the end of the barrage, not its start.
        timer = Time.time + turretRateOfFire;
    }

    public override GameObject FireProjectile()
    {
        // Reaching the count ends the barrage on a tick that fires nothing: with 10 shots at 0.1
        // s, ten ticks fire and the eleventh ends it.
        if (projectilesFired >= barrageProjectileCount)
        {
            EndBarrage();
            return null;
        }

        base.FireProjectile();

        projectilesFired++;

        return null;
    }

    public void FireAllProjectiles()
    {
        // One fire sound for the whole barrage.
        audioManager.PlaySFX(fireAudioClipType, turretTransform.position);
        while (projectilesFired < barrageProjectileCount)
        {
            base.FireProjectile();
            projectilesFired++;
        }

        EndBarrage();
    }

    private bool TimeToShootProjectile()
    {
        if (timerInterval < Time.time)
        {
            timerInterval = Time.time + barrageInterval;
            return true;
        }

        return false;
    }
}
