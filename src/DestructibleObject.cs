/*
 * MonoBehaviour that makes an object detectable, damageable and repairable by forwarding health
 * calls to the DestructibleObjectHealth required on the same GameObject. SetObject must be called
 * before any health method, because that is where the component is fetched; until then every
 * forwarding call dereferences null. SetObjectHealth then installs the starting health and the
 * destroy, damage and repair callbacks.
 */
using UnityEngine;

[RequireComponent(typeof(DestructibleObjectHealth))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class DestructibleObject : MonoBehaviour, IDamageable, IDetectable, IRepairable
{
    [SerializeField]
    private DetectionType ObjectDetectionType       = DetectionType.None;

    /// <summary>
    /// Transform reported to detectors, which may differ from this object's own transform.
    /// </summary>
    private Transform objectTransform               = null;

    private DestructibleObjectHealth objectHealth   = null;

    /// <summary>
    /// Only stored and reported here, so repairers can set and read it to mark the object as being
    /// worked on.
    /// </summary>
    private bool isBeingRepaired                    = false;
    public void SetObject(DetectionType ObjectDetectionType, Transform objectTransform)
    {
        objectHealth = GetComponent<DestructibleObjectHealth>();

        this.ObjectDetectionType = ObjectDetectionType;
        this.objectTransform = objectTransform;
    }
    
    public void SetObjectHealth(System.Action OnDestroyAction, System.Action<float> OnHealthDamageAction, System.Action<float> OnHealthRepairAction, float currentMaxHealth, bool isMaxHealth = true)
    {
        objectHealth.SetHealth(OnDestroyAction, OnHealthDamageAction, OnHealthRepairAction, currentMaxHealth, isMaxHealth);
    }

    public void UpdateObjectHealth(float newMaxHealth)
    {
        objectHealth.UpdateHealth(newMaxHealth);
    }

    public void SetMaxHealth(float newMaxHealth)
    {
        objectHealth.SetMaxHealth(newMaxHealth);
    }

    public void SetOnDestroyAction(System.Action OnDestroyAction)
    {
        objectHealth.SetOnDestroyAction(OnDestroyAction);
    }

    public void SetOnHealthDamageAction(System.Action<float> healthDamageAction)
    {
        objectHealth.SetOnHealthDamageAction(healthDamageAction);
    }

    public bool IsDetectionType(DetectionType detectionType)
    {
        // Matches one exact detection type; there is no flag combination.
        return ObjectDetectionType == detectionType;
    }

    public Transform GetDetectionTransform()
    {
        return objectTransform;
    }

    #region DestructibleObjectHealth
    public float GetMaxHealth() { return objectHealth.GetMaxHealth(); }

    public void TakeDamage(float damage)
    {
        objectHealth.TakeDamage(damage);
    }

    /// <summary>
    /// Damages by the full current health, so the destroy callback fires unless health is already
    /// zero.
    /// </summary>
    public void TakeFullDamage()
    {
        objectHealth.TakeFullDamage();
    }

    public float GetDamagePercent() { return objectHealth.GetDamagePercent(); }
    #endregion

    #region  Repair Essentials
    public bool CanRepair()
    {
        return objectHealth.CanRepair();
    }

    public void Repair(float repairAmount) { objectHealth.Repair(repairAmount); }

    public void SetRepairStatue(bool statue)
    {
        isBeingRepaired = statue;
    }

    public bool IsBeingRepaired()
    {
        return isBeingRepaired;
    }
    #endregion
}
