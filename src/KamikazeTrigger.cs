/*
 * Makes a swarming unit explode on contact. When its trigger touches something detected as the
 * player, it damages that object directly and then destroys its own AISwarmingUnit.
 * TriggerExplosion applies area damage of the same Damage around the unit.
 */
using UnityEngine;


public class KamikazeTrigger : MonoBehaviour
{
    AISwarmingUnit aISwarmingUnit;

    DetectionType kamikazeTargetDetectionType = DetectionType.Player;
    [SerializeField] float explosionArea = 1;
    [SerializeField] Damage explosionDamage;

    private void Awake()
    {
        aISwarmingUnit = GetComponent<AISwarmingUnit>();
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();

        if (detectable == null)
        {
            return;
        }

        // Objects without IDetectable or of another detection type are ignored, and the unit
        // survives.
        if (detectable.IsDetectionType(kamikazeTargetDetectionType))
        {
            IDamageable damageable = other.GetComponent<IDamageable>();

            if (damageable != null)
            {
                damageable.TakeDamage(explosionDamage.GetDamage(other.gameObject));
            }

            // DestroyUnit triggers the explosion.
            aISwarmingUnit.DestroyUnit();
        }
    }


    public void TriggerExplosion()
    {
        // Uses the same target type and Damage as the contact hit, spread over explosionArea.
        ExplosionSystem.TriggerExplosion(explosionArea, transform.position, kamikazeTargetDetectionType, explosionDamage);
    }
}
