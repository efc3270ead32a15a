/*
 * Runs a pooled black hole. ActivateBlackHole sizes it by the asset's effect area, which the
 * Mammoth chip can enlarge, starts its sound and schedules its end. While it is active, matching
 * objects that enter its trigger are pulled toward a random point on a ring around the center and
 * collected in targetsList, and each physics step every listed target takes tick damage. After
 * projectileEffectAreaDuration seconds, DestroyBlackHole releases the pulled targets, stops the
 * sound and shrinks the object before returning it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackHoleController : MonoBehaviour
{
    /// <summary>
    /// Pull strength handed to each target's StartBlackHoleSuck.
    /// </summary>
    [SerializeField] private float maxForce;
    /// <summary>
    /// Distance from the center to the point each target is pulled toward.
    /// </summary>
    [SerializeField] private float radius;
    
    /// <summary>
    /// Matching objects currently inside the trigger; recreated in each ActivateBlackHole.
    /// </summary>
    private List<GameObject> targetsList;
    private BlackHoleProjectile blackHoleProjectile;
    private DetectionType targetDetectionType;
    private float effectArea;
    private AudioSource audioSource;
    private Transform blackHoleTransform;

    public void ActivateBlackHole(BlackHoleProjectile blackHoleProjectile, DetectionType targetDetectionType, ChipsContainer chipsContainer)
    {
        blackHoleTransform = transform;

        this.blackHoleProjectile = blackHoleProjectile;
        this.targetDetectionType = targetDetectionType;

        effectArea = blackHoleProjectile.projectileEffectArea;
        // Mammoth counts only when a chips container is passed; otherwise the asset's area is used
        // unchanged.
        if (chipsContainer != null && chipsContainer.IsChipActivated(ChipTypes.Mammoth))
        {
            effectArea = Singleton<ChipsDataStore>.Instance.GetMammothArea(effectArea, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
        }

        // Grows from 0 to effectArea; DestroyBlackHole shrinks from that same effectArea, so the
        // value must stay unchanged while the black hole is active.
        TweenController.Scale(gameObject.transform, 0, effectArea, TweenDuration.Medium);

        // Created here rather than once, so each reuse from the pool starts with no targets.
        targetsList = new List<GameObject>();

        // The returned source is kept so DestroyBlackHole can stop it.
        audioSource = Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Explosion_BlackHole, blackHoleTransform.position);

        // Called by method name, so renaming DestroyBlackHole means changing this string too.
        Invoke("DestroyBlackHole", blackHoleProjectile.projectileEffectAreaDuration);
    }

    private void DestroyBlackHole()
    {
        // Releases each pulled target that is still active so it stops moving toward this black
        // hole; destroyed or inactive entries are skipped.
        for (int i = 0; i < targetsList.Count; ++i)
        {
            if (targetsList[i] == null)
            {
                continue;
            }
            else if (!targetsList[i].activeSelf)
            {
                continue;
            }

            IMovable movable = targetsList[i].GetComponent<IMovable>();
            if (movable != null)
            {
                movable.StopBlackHoleSuck();
            }
        }

        if (audioSource != null)
        {
            Singleton<AudioManager>.Instance.StopLoopedAudioSource(audioSource);
            audioSource = null;
        }

        // The object goes back to the pool only when the shrink tween completes.
        TweenController.Scale(gameObject.transform, effectArea, 0, TweenDuration.Short, false, () =>
        {
            MasterPool.ReturnToPoolTransform(gameObject, PrefabTypes.Object_BlackHole);
        });
    }

    private void FixedUpdate()
    {
        if (targetsList.Count > 0)
        {
            DamageTargets();
        }
    }

    private void DamageTargets()
    {
        // Iterates over a copy so targetsList can change, for example through OnTriggerExit2D,
        // while damage is being applied.
        List<GameObject> tempList = new List<GameObject>(targetsList);
        for (int i = 0; i < tempList.Count; ++i)
        {
            if (tempList[i] == null)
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

            // Damage per step comes from the asset; for BlackHoleProjectile that is the tick value
            // of its damage.
            damagable.TakeDamage(blackHoleProjectile.GetProjectileDamage(tempList[i]));
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();
        if (detectable == null)
        {
            return;
        }

        // Only objects of the target detection type are pulled and listed; all others pass
        // through.
        if (detectable.IsDetectionType(targetDetectionType))
        {
            IMovable movable = other.GetComponent<IMovable>();
            if (movable != null)
            {
                // The pull point lies radius away from the center in a random direction; e.g.
                // radius 0.5 and direction (0, 1) give center + (0, 0.5).
                Vector3 targetPosition = blackHoleTransform.position + ((Vector3)Random.insideUnitCircle.normalized * radius);
                movable.StartBlackHoleSuck(targetPosition, maxForce);
            }

            // An object without IMovable is still listed and damaged, just not pulled.
            targetsList.Add(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Only listed objects are released, so exits of non-matching objects are ignored.
        if (targetsList.Contains(other.gameObject))
        {
            IMovable movable = other.GetComponent<IMovable>();
            if (movable != null)
            {
                movable.StopBlackHoleSuck();
            }

            targetsList.Remove(other.gameObject);
        }
    }
}
