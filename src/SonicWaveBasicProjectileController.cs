/*
 * Sets up a sonic-wave projectile that grows in scale and pushes each target it hits.
 * SetProjectile copies the push force from a SonicBasicProjectile asset and tweens the scale from
 * 0 to the wave length. The wave length is enlarged through ChipsDataStore when the Mammoth chip
 * is active. TriggerProjectile applies the base hit first, then pushes the target away from the
 * wave's centre.
 */
using UnityEngine;

public class SonicWaveBasicProjectileController : BasicProjectileController
{
    private float pushBackForce;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType,
                                       ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        // The direct cast throws InvalidCastException if a different Projectile type is passed.
        SonicBasicProjectile sonicBasicProjectile = (SonicBasicProjectile) projectile;

        pushBackForce = sonicBasicProjectile.pushBackForce;
        float sonicWaveLength = sonicBasicProjectile.sonicWaveLength;

        if (IsChipActive(ChipTypes.Mammoth))
        {
            // The Mammoth chip level is read from the chipsContainer argument, not from the asset.
            sonicWaveLength =
                Singleton<ChipsDataStore>.Instance.GetMammothArea(sonicWaveLength,
                                                                  chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }

        // Stops any tween already running on this transform, so it cannot compete with the new
        // scale tween.
        TweenController.KillTweens(transform);
        TweenController.Scale(transform, 0, sonicWaveLength, TweenDuration.Long);
    }

    public override void TriggerProjectile(GameObject target)
    {
        base.TriggerProjectile(target);
        PushTarget(target.gameObject);
    }

    private void PushTarget(GameObject target)
    {
        IMovable movableTarget = target.GetComponent<IMovable>();

        if (movableTarget != null)
        {
            // Example: with the wave at the origin, a target at (3, 4) and pushBackForce 2, the
            // direction is (0.6, 0.8) and the target is sent to (4.2, 5.6).
            Vector2 dir = (target.transform.position - transform.position).normalized;

            // pushBackForce acts as a distance here, not a physics force. The destination's z
            // becomes 0 in the cast to Vector3.
            movableTarget.SonicWavePush((Vector3) ((Vector2) target.transform.position + dir * pushBackForce));
        }
    }
}
