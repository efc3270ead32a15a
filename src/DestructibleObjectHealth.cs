/*
 * Holds current and maximum health and raises callbacks as they change. Damage that reaches zero
 * calls the destroy action. Damage that leaves health above zero calls the damage action and
 * flashes the hit color. Repairs call the repair action and flash the repair color. SetHealth must
 * run first, because it caches the PlayerDataStore and the SpritePulseEffector that the flashes
 * use.
 */
using UnityEngine;

public class DestructibleObjectHealth : MonoBehaviour
{
    [SerializeField]
    private float currentHealth                         = 0;
    [SerializeField]
    private float currentMaxHealth                      = 0f;

    private System.Action OnDestroyAction               = null;
    private System.Action<float> OnHealthDamageAction   = null;
    private System.Action<float> OnHealthRepairAction   = null;

    private SpritePulseEffector spritePulseEffector     = null;

    private PlayerDataStore playerDataStore             = null;

    /// <summary>
    /// With isMaxHealth false the object starts at zero health, and TakeDamage ignores it until a
    /// repair raises health.
    /// </summary>
    public void SetHealth(System.Action destroyAction, System.Action<float> healthDamageAction, System.Action<float> healthRepairAction, float currentMaxHealth, bool isMaxHealth = true)
    {
        playerDataStore = Singleton<PlayerDataStore>.Instance;

        this.currentMaxHealth = currentMaxHealth;

        if (isMaxHealth)
        {
            currentHealth = currentMaxHealth;
        }

        else
        {
            currentHealth = 0;
        }

        OnDestroyAction = destroyAction;
        OnHealthDamageAction = healthDamageAction;
        OnHealthRepairAction = healthRepairAction;

        // Optional component; flashes are skipped when it is absent.
        spritePulseEffector = GetComponent<SpritePulseEffector>();
    }

    public void SetOnDestroyAction(System.Action OnDestroyAction)
    {
        this.OnDestroyAction= OnDestroyAction;
    }

    public void SetOnHealthDamageAction(System.Action<float> healthDamageAction)
    {
        OnHealthDamageAction = healthDamageAction;
    }

    /// <summary>
    /// Keeps the current fraction of health: 50 of 100 rescaled to a max of 200 becomes 100.
    /// </summary>
    public void UpdateHealth(float newMaxHealth)
    {
        float healthDivision  = currentHealth / currentMaxHealth;
        currentMaxHealth = newMaxHealth;
        currentHealth = currentMaxHealth * healthDivision;
    }

    /// <summary>
    /// Unlike UpdateHealth, this also refills health to the new maximum.
    /// </summary>
    public void SetMaxHealth(float newMaxHealth)
    {
        currentMaxHealth = newMaxHealth;
        currentHealth = newMaxHealth;
    }

    public void TakeDamage(float damage)
    {
        // Guard so a dead object does not call the destroy action again on further hits.
        if (currentHealth <= 0)
        {
            return;
        }

        DamageHealth(damage);
    }

    private void DamageHealth(float damage)
    {
        currentHealth -= damage;

        // Exactly zero counts as destroyed, and overkill is clamped so health never goes negative.
        if (currentHealth <= 0)
        {
            currentHealth = 0;

            if (OnDestroyAction != null)
            {
                OnDestroyAction();
            }
        }

        else
        {
            if (OnHealthDamageAction != null)
            {
                OnHealthDamageAction(currentHealth);
            }

            if(spritePulseEffector != null)
            { 
                spritePulseEffector.StartEffect(playerDataStore.playerHitColor); 
            }
        }
    }

    public float GetCurrnetHealth() { return currentHealth; }
    public float GetMaxHealth() { return currentMaxHealth; }

    /// <summary>
    /// snap is not read; the call simply damages by the current health.
    /// </summary>
    public void TakeFullDamage(bool snap = false)
    {
        TakeDamage(currentHealth);
    }

    /// <summary>
    /// Returns the remaining fraction: 30 of 120 gives 0.25.
    /// </summary>
    public float GetDamagePercent()
    {
        return currentHealth / currentMaxHealth;
    }

    #region  Repair Essentials
    public bool CanRepair()
    {
        return currentHealth < currentMaxHealth;
    }

    public void Repair(float repairAmount)
    {
        // Clamped to the maximum: 90 of 100 repaired by 25 ends at 100. The callback and flash
        // fire even when health was already full.
        currentHealth += repairAmount;

        if (currentHealth > currentMaxHealth)
        {
            currentHealth = currentMaxHealth;
        }

        if(OnHealthRepairAction != null)
        {
            OnHealthRepairAction(currentHealth);
        }

        if(spritePulseEffector != null)
        {
            spritePulseEffector.StartEffect(playerDataStore.playerRepairColor);
        }
    }
    #endregion
}
