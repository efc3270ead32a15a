/*
 * Instant beam hit drawn with a LineRenderer from the projectile to the target it is given.
 * SetProjectile first sets the chain jump count from the piercing count, so that the base setup's
 * CheckChips adds chip bonuses on top. It then draws the line, and 0.05 seconds later
 * ActivateProjectile fires the chips and the damage on the target. A shield target cuts the line
 * at the shield's hit point and zeroes the chain count.
 */
using DG.Tweening;
using UnityEngine;

public class LineProjectileController : ProjectileController
{
    private LineRenderer projectileLineRenderer;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        // It needs to get set before for the piecing bonus
        chainTargetJumpCount = projectile.targetPiercingCount - 1;

        // The base setup runs this class's CheckChips, which adds the Chain and Piercing bonuses
        // to the count set above; e.g. piercing count 3 and a Piercing bonus of 2 give 4 jumps.
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        SetUpLineRenderer();

        // Called by method name after a short delay, so renaming ActivateProjectile means changing
        // this string too.
        Invoke("ActivateProjectile", 0.05f);
    }

    private void ActivateProjectile()
    {
        if (projectileTarget != null)
        {
            // A shield hit zeroes both counts, so any chain started from a shield gets zero jumps.
            if (Singleton<DetectionDataStore>.Instance.IsShieldLayer(projectileTarget.gameObject))
            {
                chainTargetJumpCount = 0;
                targetsCount = 0;
            }

            // Chips fire before the damage is applied to the target.
            ActivateChips(projectileTarget.gameObject);

            TriggerProjectile(projectileTarget.gameObject);
        }
    }

    /// <summary>
    /// Replaces the base chip logic: Chain and Piercing both add to the jump count, which is not
    /// reset here, and instead of a scale change Mammoth widens the line.
    /// </summary>
    public override void CheckChips()
    {
        isChipsActivated = true;

        if (IsChipActive(ChipTypes.Chain))
        {
            chainTargetJumpCount += Singleton<ChipsDataStore>.Instance.GetChainTargetJumpCount(chipsContainer.GetChipLevel(ChipTypes.Chain));
        }

        if (IsChipActive(ChipTypes.Piercing))
        {
            chainTargetJumpCount += Singleton<ChipsDataStore>.Instance.GetPiercingTargetCount(chipsContainer.GetChipLevel(ChipTypes.Piercing));
        }

        // The renderer can still be unset on the first use, because CheckChips runs inside the
        // base setup before SetUpLineRenderer fetches it.
        if (projectileLineRenderer == null)
        {
            projectileLineRenderer = GetComponent<LineRenderer>();
        }

        if (IsChipActive(ChipTypes.Mammoth))
        {
            float projectileSize = Singleton<ChipsDataStore>.Instance.GetMammothProjectileSize(1, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
            projectileLineRenderer.SetWidth(projectileSize, projectileSize);
        }
        else
        {
            // Width 1 resets a reused line after an earlier Mammoth shot.
            projectileLineRenderer.SetWidth(1, 1);
        }
    }

    private void SetUpLineRenderer()
    {
        // Without a target or a transform, no line positions are set.
        if (projectileTarget == null)
        {
            return;
        }
        else if (projectileTransform == null)
        {
            return;
        }

        Vector3 endPoint = projectileTarget.position;
        Vector3 startPoint = projectileTransform.position;

        projectileLineRenderer = GetComponent<LineRenderer>();
        projectileLineRenderer.SetPosition(0, startPoint);

        if (Singleton<DetectionDataStore>.Instance.IsShieldLayer(projectileTarget.gameObject))
        {
            // The line end moves back along the beam by the shield's hit distance; e.g. a target
            // 10 away with a hit distance of 3 ends 7 from the start.
            float tempDistance = Vector3.Distance(endPoint, startPoint);
            
            float shieldHitDistance = projectileTarget.GetComponent<ShieldController>().GetProjectileShieldHitPoint();

            Vector3 newEndPoint = MoveByDistance(startPoint, endPoint, tempDistance - shieldHitDistance);

            // If the hit distance exceeds the target's distance, the new end falls behind the
            // start, and the line collapses to the start point.
            if (Vector3.Distance(startPoint, endPoint) < Vector3.Distance(newEndPoint, endPoint))
            {
                endPoint = startPoint;
            }
            else
            {
                endPoint = newEndPoint;
            }

            projectileLineRenderer.SetPosition(1, endPoint);

            ParticlesSystem.PlayProjectieShieldImpactParticle(endPoint);
            return;
        }

        projectileLineRenderer.SetPosition(1, endPoint);

        ParticlesSystem.PlayProjectileImpactParticle(endPoint);
    }
    /// <summary>
    /// Returns the point at the given distance along the direction from point1 to point2; equal
    /// points return point1, since normalizing a zero vector gives zero.
    /// </summary>
    public Vector3 MoveByDistance(Vector3 point1, Vector3 point2, float distance)
    {
        return distance * Vector3.Normalize(point2 - point1) + point1;
    }
}
