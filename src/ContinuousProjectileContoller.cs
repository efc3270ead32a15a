/*
 * Drives a beam-like projectile that, while activated, damages every matching target inside its
 * collider on each physics step. SetProjectile rebuilds the target list and replaces the particle
 * child from the asset. ActivatePorjectile and DeactivatePorjectile switch the particles and
 * collider on and off, and UpdateRange stretches the object along its local y. Unlike the base, it
 * skips the lifetime check and the hit-and-destroy path: FixedUpdate is overridden without calling
 * base, and OnTriggerEnter2D only records targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContinuousProjectileContoller : ProjectileController
{
    /// <summary>
    /// Overwritten with the local y in SetProjectile; UpdateRange divides the new range by it to
    /// place the object.
    /// </summary>
    private float startingY = 1.2f;
    private List<GameObject> targetsList;
    private ParticleSystem continuousParticleSystem;
    private Collider2D col2D;

    /// <summary>
    /// Guard that makes repeated activate or deactivate calls do nothing.
    /// </summary>
    private bool isActivated;
    public override void SetProjectile(Projectile projectile, DetectionType turretTargetDetectionType, ChipsContainer chipsContainer = null, Transform projectileTarget = null)
    {
        base.SetProjectile(projectile, turretTargetDetectionType, chipsContainer, projectileTarget);

        targetsList = new List<GameObject>();

        ContinuousProjectile continuousProjectile = (ContinuousProjectile)projectile;

        // The old particle child is destroyed before a new one is instantiated, so a reused object
        // never carries two.
        if (continuousParticleSystem != null)
        {
            Destroy(continuousParticleSystem.gameObject);
        }

        continuousParticleSystem = Instantiate(continuousProjectile.continuousParticleSystem, transform).GetComponent<ParticleSystem>();
        col2D = GetComponent<Collider2D>();

        // Read on every SetProjectile, so it takes the local y at that moment, including any
        // change an earlier UpdateRange made.
        startingY = transform.localPosition.y;
    }

    public void ActivatePorjectile()
    {
        if (isActivated)
        {
            return;
        }

        isActivated = true;
        // Each activation starts with an empty list; targets are added again by trigger enters
        // once the collider is on.
        targetsList.Clear();
        if (!continuousParticleSystem.isPlaying)
        {
            continuousParticleSystem.Play();
        }
        col2D.enabled = true;
    }

    public void DeactivatePorjectile()
    {
        if (!isActivated)
        {
            return;
        }

        isActivated = false;
        continuousParticleSystem.Stop();
        // Clear removes particles already emitted, so the beam disappears at once instead of
        // fading out.
        continuousParticleSystem.Clear();
        col2D.enabled = false;
    }

    /// <summary>
    /// Example: with startingY 1.2 and newRange 6, the local y becomes 6 / 1.2 = 5 and the local
    /// y-scale becomes 6.
    /// </summary>
    public void UpdateRange(float newRange)
    {
        Vector2 position = gameObject.transform.localPosition;
        position.y = newRange / startingY;
        gameObject.transform.localPosition = position;

        Vector2 scale = gameObject.transform.localScale;
        scale.y = newRange;
        gameObject.transform.localScale = scale;
    }

    public override void FixedUpdate()
    {
        // There is no base call here, so the lifetime timer never disables this projectile.
        if (!isActivated)
        {
            return;
        }

        if (targetsList.Count > 0)
        {
            DamageTargets();
        }
    }

    private void DamageTargets()
    {
        // Iterates over a copy so trigger callbacks can change targetsList while damage is being
        // applied.
        List<GameObject> tempList = new List<GameObject>(targetsList);
        for (int i = 0; i < tempList.Count; ++i)
        {
            if (tempList[i] == null )
            {
                continue;
            }
            else if (!tempList[i].activeInHierarchy)
            {
                continue;
            }

            IDamageable damagable = tempList[i].GetComponent<IDamageable>();
            if (damagable == null)
            {
                // Skipped, so the targets after it still take damage in this step.
                continue;
            }

            // Uses the controller's damage, so overrides, modifiers and Mammoth apply.
            damagable.TakeDamage(GetProjectileDamage(tempList[i]));
        }
    }

    /// <summary>
    /// Only records matching targets; it skips the ignored-target check, TriggerProjectile and
    /// DestroyProjectile.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();
        if (detectable == null)
        {
            return;
        }

        if (detectable.IsDetectionType(projectileTargetDetectionType))
        {
            targetsList.Add(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (targetsList.Contains(other.gameObject))
        {
            targetsList.Remove(other.gameObject);
        }
    }
}
