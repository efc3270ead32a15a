/*
 * Static helper that plays an area explosion particle, then damages each collider within range of
 * the center that is detectable, of the given detection type and damageable, and returns the
 * objects it hit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExplosionSystem : MonoBehaviour
{
    public static List<GameObject> TriggerExplosion(float range, Vector2 centerPoint, DetectionType targetDT, Damage damage, bool isShieldHit = false)
    {
        ParticlesSystem.PlayAreaExplosionParticle(centerPoint, range);

        // Colliders on any layer are checked; an object with several colliders in the circle is
        // damaged and listed once per collider.
        List<Collider2D> colliders = Physics2D.OverlapCircleAll(centerPoint, range).ToList();
        List<GameObject> hitObjects = new List<GameObject>();

        foreach (Collider2D collider in colliders)
        {
            if (collider == null)
            {
                continue;
            }

            IDetectable detectable = collider.GetComponent<IDetectable>();
            if (detectable != null && detectable.IsDetectionType(targetDT))
            {
                IDamageable damagable = collider.GetComponent<IDamageable>();
                if (damagable != null)
                {
                    float finalDamage = damage.GetDamage(collider.gameObject);
                    // With isShieldHit, the layer-based damage is scaled, e.g. hull 20 with the
                    // default 0.25 gives 5.
                    if (isShieldHit)
                    {
                        finalDamage *= damage.shieldHitDamageReduction;
                    }

                    damagable.TakeDamage(finalDamage);
                    hitObjects.Add(collider.gameObject);
                }
            }
        }

        return hitObjects;
    }
}
