/*
 * Runs a shield's lifecycle on top of a destructible object. Taking damage pauses recharge for a
 * delay, and destruction collapses the shield and starts a longer delay. FixedUpdate either waits
 * out the delay and reactivates the shield, or repairs it by the recharge rate on each physics
 * step. SetShield must run first, because it fetches the components, wires the health callbacks
 * and starts the shield raised. RefreshShield recomputes health, rates, delays and range from
 * level-up rewards and the Mammoth chip, and a stunned turret suspends all FixedUpdate work.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShieldController : MonoBehaviour
{
    private SpriteRenderer shieldSpriteRenderer;
    private SpritePulseEffector spritePulseEffector;
    private Collider2D shieldCollider2D;

    private DestructibleObject shieldObject;

    private Transform shieldTransform;

    private ShieldTurretController shieldTurretController;

    private ShieldCore shieldCore;

    private AudioManager audioManager;

    private float shieldRechargeDelay = 0;
    private float shieldRechargeDestroyedDelay = 0;
    /// <summary>
    /// Health added on each FixedUpdate step while recharging, not per second.
    /// </summary>
    private float shieldRechargeRate = 0;

    private bool isShieldDestroyed = false;
    private bool canRecharge = false;

    /// <summary>
    /// While isDelay is set, FixedUpdate waits until delayTimer, an absolute Time.time value, and
    /// then reactivates the shield.
    /// </summary>
    private bool isDelay = false;
    private float delayTimer = 0;

    private float shieldRange = 0;

    private bool isTurretActive = true;

    public void SetShield(ShieldTurretController shieldTurretController, ShieldCore core, DetectionType shieldDetectionType)
    {
        shieldSpriteRenderer = GetComponent<SpriteRenderer>();
        spritePulseEffector = GetComponent<SpritePulseEffector>();
        shieldCollider2D = GetComponent<Collider2D>();

        this.shieldTurretController = shieldTurretController;

        audioManager = AudioManager.Instance;

        shieldTransform = transform;

        gameObject.layer = DetectionDataStore.Instance.GetLayer(shieldDetectionType);

        shieldCore = core;
        shieldRechargeRate = core.GetShieldRechargeRate(0);
        shieldRechargeDelay = core.GetShieldRechargeDelay(0);
        // The destroyed delay is the time needed to regain half the max health at the base rate;
        // 100 max health and a rate of 10 give a delay of 5.
        shieldRechargeDestroyedDelay = (core.maxShieldHealth / 2) / core.shieldRechargeRate;
        shieldRange = core.ShieldRange;

        shieldObject = GetComponent<DestructibleObject>();

        shieldObject.SetObject(shieldDetectionType, transform);
        shieldObject.SetObjectHealth(OnDestroyAction, OnHealthDamageAction,UpdateShieldSprite, core.maxShieldHealth, true);

        StartShieldController();
    }

    private void StartShieldController()
    {
        UpdateShieldSprite(shieldCore.maxShieldHealth);

        // The shield is marked destroyed first so that ActivateShield takes its raise path: a
        // half-health repair when possible, the up sound, and a scale tween from 0 that turns the
        // collider on when it finishes.
        isShieldDestroyed = true;

        isTurretActive = true;

        ActivateShield();
    }

    public void RefreshShield(ChipsContainer chipsContainer)
    {
        if (PlayerDataStore.Instance.CanLevelUp(shieldCore))
        {
            ShieldLevelUpReward shieldCoreLevelUpReward = (ShieldLevelUpReward)Singleton<PlayerDataStore>.Instance.GetLevelUpReward(shieldCore);
            int rewardLevel = Singleton<PlayerDataStore>.Instance.GetLevelUpRewardsCount(shieldCore);

            // Each stat uses its per-level percent times the level count; a health percent of 0.1
            // at level 3 passes 0.3 to CalcPercent.
            float newShieldMaxHealth = UnityEngineSystem.CalcPercent(shieldCore.maxShieldHealth, shieldCoreLevelUpReward.ShieldHealthPercent * rewardLevel);
            shieldObject.UpdateObjectHealth(newShieldMaxHealth);
            shieldRechargeRate = shieldCore.GetShieldRechargeRate(shieldCoreLevelUpReward.ShieldRechargeRatePercent * rewardLevel);
            shieldRechargeDelay = shieldCore.GetShieldRechargeDelay(shieldCoreLevelUpReward.ShieldRechargeDelayPercent * rewardLevel);
            shieldRechargeDestroyedDelay = (newShieldMaxHealth / 2) / UnityEngineSystem.CalcPercent(shieldCore.shieldRechargeRate, shieldCoreLevelUpReward.ShieldRechargeRatePercent * rewardLevel);

            shieldRange = shieldCore.GetShieldRange(shieldCoreLevelUpReward.ShieldRangePercent * rewardLevel);

            // The Mammoth chip recomputes range from the levelled range here, and from the base
            // range in the else branch.
            if(chipsContainer != null && chipsContainer.IsChipActivated(ChipTypes.Mammoth))
            {
                shieldRange = Singleton<ChipsDataStore>.Instance.GetMammothArea(shieldRange, chipsContainer.GetChipLevel(ChipTypes.Mammoth));
            }
        }
        else
        {
            if (chipsContainer != null && chipsContainer.IsChipActivated(ChipTypes.Mammoth))
            {
                shieldRange = Singleton<ChipsDataStore>.Instance.GetMammothArea(shieldCore.GetShieldRange(0), chipsContainer.GetChipLevel(ChipTypes.Mammoth));
            }
        }

        // A destroyed shield stays collapsed; its new range is applied later by the raise tween in
        // ActivateShield.
        if (!isShieldDestroyed)
        {
            TweenController.Scale(shieldTransform, shieldTransform.localScale.x, shieldRange, TweenDuration.Short);
        }
    }

    private void StartShieldDelay(float delay)
    {
        isDelay = true;
        delayTimer = Time.time + delay;
    }

    public void OnHealthDamageAction(float currentShieldHealth)
    {
        audioManager.PlaySFX(AudioClipTypes.Shield_Hit, shieldTransform.position);

        UpdateShieldSprite(currentShieldHealth);

        // Every hit stops recharge; while the shield is up and below max, the short delay
        // restarts, so repeated hits keep pushing recharge back.
        DeactivateShield();
    }

    private void OnDestroyAction()
    {
        // The collider stays off until the raise tween finishes, so a collapsed shield takes no
        // collisions.
        shieldCollider2D.enabled = false;
        isShieldDestroyed = true;

        audioManager.PlaySFX(AudioClipTypes.Shield_Down, shieldTransform.position);

        TweenController.Scale(shieldTransform, shieldRange, 0, TweenDuration.Short);

        StartShieldDelay(shieldRechargeDestroyedDelay);
    }

    private void ActivateShield()
    {
        if (isShieldDestroyed)
        {
            isShieldDestroyed = false;

            if(shieldObject.CanRepair())
            {
                // Reactivation after destruction restores half the max health at once, and
                // recharge then resumes from that point.
                shieldObject.Repair(shieldObject.GetMaxHealth() / 2);
            }

            audioManager.PlaySFX(AudioClipTypes.Shield_Up, shieldTransform.position);

            TweenController.Scale(shieldTransform, 0, shieldRange, TweenDuration.Short, true, delegate
            {
                shieldCollider2D.enabled = true;
            });
        }

        canRecharge = true;
        isDelay = false;
    }

    private void DeactivateShield()
    {
        canRecharge = false;

        if (shieldObject.CanRepair() && !isShieldDestroyed)
        {
            StartShieldDelay(shieldRechargeDelay);

        }
    }

    public bool IsShieldDestroyed()
    {
        return isShieldDestroyed;
    }

    public void SetTurretStunState(bool isTurretActive)
    {
        this.isTurretActive = isTurretActive;
    }

    private void FixedUpdate()
    {
        if (!isTurretActive)
        {
            return;
        }

        if (isDelay)
        {
            if(delayTimer < Time.time)
            {
                ActivateShield();
            }
        }
        else if (canRecharge)
        {
            // Recharge ends when the object reports it cannot repair, and only ActivateShield
            // turns it back on.
            if(!shieldObject.CanRepair())
            {
                canRecharge = false;
                return;
            }

            shieldObject.Repair(shieldRechargeRate);
        }
    }

    public void UpdateShieldSprite(float currentShieldHealth)
    {
        spritePulseEffector.StopEffect();

        // Shield opacity follows the health fraction; 30 health out of 120 gives an alpha of 0.25.
        ImageSystem.Alphalizer(shieldSpriteRenderer, currentShieldHealth/shieldObject.GetMaxHealth());
    }

    public float GetProjectileShieldHitPoint()
    {
        // Without a turret controller the raw range is used; otherwise the range is scaled by the
        // turret's x scale.
        if(shieldTurretController == null)
        {
            return shieldRange;
        }

        return shieldRange * shieldTurretController.transform.localScale.x;
    }
}
