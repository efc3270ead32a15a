/*
 * Damages each object of the configured detection type that enters its trigger and has
 * IDamageable, using a fixed serialized Damage; it has no lifetime, pooling or hit limit.
 */
using UnityEngine;

public class BladeController : MonoBehaviour
{
    [SerializeField] private DetectionType projectileTargetDetectionType;
    [SerializeField] private Damage damage;

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();
        if (detectable == null)
        {
            return;
        }

        if (detectable.IsDetectionType(projectileTargetDetectionType))
        {
            TriggerProjectile(other.gameObject);
        }
    }

    /// <summary>
    /// Public and virtual so subclasses can change the hit effect; it returns without effect for a
    /// null target or one without IDamageable.
    /// </summary>
    public virtual void TriggerProjectile(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        IDamageable damagable = target.GetComponent<IDamageable>();
        if (damagable == null)
        {
            return;
        }

        // Uses the single-hit value, shield or hull depending on the target's layer.
        damagable.TakeDamage(damage.GetDamage(target.gameObject));
    }
}
