/*
 * Steers a pooled missile toward targets picked by the radar. SetProjectile loads speeds and
 * accelerations from the HomingProjectile asset, resets speed and turn rate to zero, picks the
 * radar for the turret's detection type and delays homing by projectileTargetDelay. Each physics
 * step it runs the base lifetime check and asks the radar again when it has no active target;
 * otherwise it turns toward the target. In every case it then moves forward along local up, with
 * speed easing toward the maximum.
 */
using UnityEngine;

public class HomingProjectileController : ProjectileController
{
    private Transform targetTransform;
    [SerializeField] private TrailRenderer trailRenderer;

    private float maxMovingSpeed;
    private float acceleration;
    /// <summary>
    /// Reset in SetProjectile, so a pooled missile accelerates from rest on each use.
    /// </summary>
    [SerializeField] private float currentMovingSpeed;

    [Space]
    private float maxRotSpeed;
    private float rotAcceleration;
    /// <summary>
    /// Like currentMovingSpeed, reset to zero in SetProjectile and eased toward maxRotSpeed in
    /// RotateProjectile.
    /// </summary>
    [SerializeField] private float currentRotSpeed;

    private HomingProjectile homingProjectile;
    private bool activateProjectile;
    private RadarSystem radarSystem;

    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        if (trailRenderer != null)
        {
            // Clears trail points left from this pooled object's previous use.
            trailRenderer.Clear();
        }

        homingProjectile = (HomingProjectile)projectile;
        maxMovingSpeed = homingProjectile.maxMovingSpeed;
        acceleration = homingProjectile.acceleration;

        maxRotSpeed = homingProjectile.maxRotSpeed;
        rotAcceleration = homingProjectile.rotAcceleration;
        currentMovingSpeed = 0;
        currentRotSpeed = 0;

        // The radar is chosen once per launch, by the turret's detection type.
        radarSystem = SceneSingleton<PlayerCenterRadar>.Instance.GetRadarSystem(turretTargetDetectionType);

        // Until ActivateProjectile runs, the missile flies straight without targeting.
        activateProjectile = false;
        // Called by method name, so renaming ActivateProjectile means changing this string too.
        Invoke("ActivateProjectile", homingProjectile.projectileTargetDelay);
    }

    private void ActivateProjectile()
    {
        activateProjectile = true;
        // Any target passed to SetProjectile is dropped; homing always starts from a radar query.
        targetTransform = null;
        GetNewTarget();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (activateProjectile)
        {
            if (targetTransform != null)
            {
                // A target that was disabled, for example returned to a pool, is treated as lost
                // and replaced.
                if (!targetTransform.gameObject.activeSelf)
                {
                    GetNewTarget();
                }
                else
                {
                    RotateProjectile();
                }
            }
            else
            {
                GetNewTarget();
            }
        }

        MoveProjectile();
    }

    private void GetNewTarget()
    {
        // If the radar returns null, FixedUpdate asks again on the next step while the missile
        // keeps flying straight.
        targetTransform = radarSystem.GetTarget(projectileTransform.position, homingProjectile.radarConfiguration);
    }

    private void MoveProjectile()
    {
        if (projectileTransform == null)
        {
            DisableProjectile();
            return;
        }

        // Eases toward the maximum by acceleration × dt each step, e.g. from 0 with max 10,
        // acceleration 5 and dt 0.02: 0 + 10 × 0.1 = 1.
        currentMovingSpeed = Mathf.Lerp(currentMovingSpeed, maxMovingSpeed, acceleration * Time.fixedDeltaTime);

        // Move projectile
        projectileTransform.Translate(Vector3.up * currentMovingSpeed * Time.fixedDeltaTime);
    }

    private void RotateProjectile()
    {
        // The direction points from the target to the missile; adding 90 degrees to its angle
        // turns local up to face the target.
        Vector3 dir = projectileTransform.position - targetTransform.position;
        Quaternion rot = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90, Vector3.forward);

        currentRotSpeed = Mathf.Lerp(currentRotSpeed, maxRotSpeed, rotAcceleration * Time.fixedDeltaTime);
        // RotateTowards caps each step's turn at currentRotSpeed × dt degrees.
        projectileTransform.rotation = Quaternion.RotateTowards(projectileTransform.rotation, rot, currentRotSpeed * Time.fixedDeltaTime);
    }
}
