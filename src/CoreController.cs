/*
 * Controls one placed core piece: the Core definition it carries, its health and damage sprite,
 * highlight, stun, wall, clocked and build-mode states, and the chips active around it. Most
 * type-specific work is delegated to the Core through calls that receive this controller. For that
 * reason currentCore must be set by PreviewCore or SetCurrentCore before building, refreshing or
 * stunning. BuildCore connects health to the DestructibleObject, whose callbacks update the damage
 * sprite and, on death, notify the IBuilder and the Core before the GameObject is destroyed.
 * FixedUpdate ends stuns once their timer passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreController : MonoBehaviour, IStunnable
{
    [SerializeField] protected bool disableCoreSprite;
	
    protected Core currentCore;
    private SpriteRenderer coreSpriteRenderer;
	private DestructibleObject coreDestructibleObject;

	private IBuilder iBuilder;
	protected GameObject coreObject;
	Transform coreTransform;
	private CoresDataStore coresDataStore = Singleton<CoresDataStore>.Instance;

	/// <summary>
	/// Absolute Time.time at which the stun ends. Each Stun call overwrites it, so a shorter later
	/// stun can cut the remaining one short.
	/// </summary>
	protected float stunTimer;
	protected bool isCoreStunned;
	[HideInInspector] public bool isCoreDisabled;

	private DeActivateAfterTime empShockParticle;
	
	private ChipsContainer currentActivatedChips;
 

	/// <summary>
	/// Counts overlapping highlight requests. The tint is applied only on the first request and
	/// restored only when the count returns to 0 or snapDisable is used.
	/// </summary>
	private int highlightCount;
	private bool isSelected;
	/// <summary>
	/// Set only by AddWall. It blocks damage-sprite updates and adds the wall health bonus in
	/// RefreshCoreHealth.
	/// </summary>
	private bool isWalled;

	/// <summary>
	/// Starts true, so a core counts as in build mode until ExitBuildMode is called.
	/// </summary>
	private bool isBuildMode = true;
	private bool isClocked;
	
    public Core GetCurrentCore()
    {
        return currentCore;
    }

	public void SetCurrentCore(Core currentCore)
    {
		this.currentCore = currentCore;
	}

    public GameObject GetCoreObject()
    {
        return coreObject;
    }

	private void Awake()
	{
		coreTransform = transform;
	}

	public void SetCoreObject(GameObject coreTurret)
    {
        coreObject = coreTurret;
    }

    public void PreviewCore(Core core)
    {
        currentCore = core;
        currentCore.SpawnCoreObject(this);

        SetCoreRangeSprite(true);
    }

    public GameObject SpawnNewCoreObject()
    {
        // The old object is destroyed first and the field is returned right after respawning, so
        // this relies on the spawn call updating coreObject.
        Destroy(coreObject);
        currentCore.SpawnCoreObject(this);
        return coreObject;
    }

    public void BuildCore(IBuilder b)
    {
		iBuilder = b;
		// This is the float overload, not the GameObject setter. It fetches the renderer and
		// DestructibleObject and sets health, so it must run before anything that uses them, such
		// as RefreshCoreHealth or highlighting.
		SetCoreObject(currentCore.CoreHealth);
        currentCore.BuildCore(this);
        SetCoreRangeSprite(false);
        if (disableCoreSprite)
        {
            currentCore.DisableCoreArt(this);
        }
    }

    public IBuilder GetBuilder()
    {
        return iBuilder;
    }

    public void RefreshCore()
    {
        // Chips are rebuilt before Core.RefreshCore runs, so any GetChipsContainer read during
        // that call sees the current neighbours.
        RefreshChipsContainer();
        currentCore.RefreshCore(this);
		RefreshCoreHealth();
    }

	public void UpdateCoreHealth(float newMaxHealth)
	{
		coreDestructibleObject.UpdateObjectHealth(newMaxHealth);
	}

	public void RefreshCoreHealth()
	{
		var healthPercent = Singleton<PlayerDataStore>.Instance.GetCoreHealthPercent(currentCore);
		// Max health is CalcPercent of the base CoreHealth by the player's percent for this core.
		// Walled cores add a flat bonus: a result of 120 plus a wall bonus of 50 gives 170.
		var newHealth = UnityEngineSystem.CalcPercent(currentCore.CoreHealth, healthPercent);

		if (isWalled)
        {
			newHealth += Singleton<CoresDataStore>.Instance.GetWalledCoreAddedHealth();
		}

		coreDestructibleObject.UpdateObjectHealth(newHealth);
	}

	public bool IsStunned()
    {
		return isCoreStunned;
    }

	public void Stun(float stunDuration)
	{
		// The timer and particle duration refresh even when the core is already stunned. The
		// particle spawn and Core.StunCore(true) run only when a stun starts.
		stunTimer = Time.time + stunDuration;

		if (empShockParticle != null)
		{
			empShockParticle.SetDuration(stunDuration);
		}

		if (isCoreStunned) { return; }
		isCoreStunned = true;

		if (empShockParticle == null)
		{
			empShockParticle = ParticlesSystem.PlayEMPShockParticle(coreTransform, stunDuration);
		}
		
		currentCore.StunCore(this, true);
	}

	public void EndStun()
	{
		if (empShockParticle != null)
		{
			empShockParticle.DeActivate();
		}
		
		// Cleared so that the next stun spawns a fresh particle.
		empShockParticle = null;
		isCoreStunned = false;

		currentCore.StunCore(this, false);
	}

	public void DisableCore()
	{
		// The guard makes repeat calls no-ops, so Core.DisableCore runs once per disable. A null
		// currentCore still gets the flag set.
		if (isCoreDisabled) { return; }
		if (currentCore != null)
		{
			currentCore.DisableCore(this);
		}
		isCoreDisabled = true;
	}

	public void ActivateCore()
	{
		if (!isCoreDisabled) { return; }
		if (currentCore != null)
		{
			currentCore.ActivateCore(this);
		}
		isCoreDisabled = false;
	}

    public virtual void FixedUpdate()
	{
		// The stun ends on the first physics step after stunTimer has passed.
		if (isCoreStunned && stunTimer < Time.time)
		{
            EndStun();
		}
    }

	private void SetCoreObject(float health)
	{
		coreSpriteRenderer = GetComponent<SpriteRenderer>();
		// Starts on the full-health sprite.
		UpdateCoreSprite(1);

		coreDestructibleObject = GetComponent<DestructibleObject>();
		coreDestructibleObject.SetObject(GetCoreDetectionType(), coreTransform);
		// DestroyCore is the death callback, and CoreHealthChanged is passed for both of the other
		// two callbacks.
		coreDestructibleObject.SetObjectHealth(DestroyCore, CoreHealthChanged, CoreHealthChanged, health, true);
	}

	private void UpdateCoreSprite(float percent)
	{
		// A walled core keeps the wall sprite set by AddWall, so damage sprites are skipped.
		if (isWalled) { return; }

		Sprite coreSprite;
		if (currentCore is MainCore)
		{
			coreSprite = Singleton<CoresDataStore>.Instance.GetMainCoreHealthSprite(percent);
		}
		else
		{
			coreSprite = Singleton<CoresDataStore>.Instance.GetCoreHealthSprite(percent);
		}

		// Flips are re-rolled only when the sprite actually changes. Random.Range(0, 10) > 5 is
		// true for 6 to 9, a 40% chance on each axis.
		if (coreSpriteRenderer.sprite != coreSprite)
		{
			coreSpriteRenderer.flipX = Random.Range(0, 10) > 5;
			coreSpriteRenderer.flipY = Random.Range(0, 10) > 5;
		}
		
		coreSpriteRenderer.sprite = coreSprite;
	}

    public void DestroyCore()
    {
        // Destroy takes effect at the end of the frame, so the collider is switched off
        // immediately, before the builder and Core teardown calls.
        GetComponent<Collider2D>().enabled = false;
		iBuilder.PieceDestroyed(this);
        currentCore.DestroyCore(this);
		Destroy(gameObject);
	}

	public void CoreHealthChanged(float currentHealth)
	{
		// Health as a fraction of max selects the damage sprite: 30 of 120 gives 0.25.
		UpdateCoreSprite(currentHealth / coreDestructibleObject.GetMaxHealth());
	}

	public DetectionType GetCoreDetectionType()
    {
		return Singleton<DetectionDataStore>.Instance.GetDetectionType(gameObject);
    }

	public DetectionType GetCoreTargetDetectionType()
    {
		return Singleton<DetectionDataStore>.Instance.GetTargetDetectionType(gameObject);
    }

	public bool IsCoreChip()
	{
		return currentCore is ChipCore;
	}

	public ChipsContainer GetChipsContainer()
    {
		return currentActivatedChips;
    }

	private void RefreshChipsContainer()
	{
		// A non-chipable core keeps its previous container, which stays null if it was never
		// built.
		if (!currentCore.isChipable) { return; }

		// A fresh container on every refresh means neighbours that are gone drop out.
		currentActivatedChips = new ChipsContainer();

		var surroundingCores = SceneSingleton<PlayerBuildingManager>.Instance.GetSurroundingCoreControllers(this);
		var chipCores = FilterChipCores(surroundingCores);

		foreach (var chip in chipCores)
		{
			// Assumes each chip core's object has a ChipController. Every enabled neighbouring
			// chip adds one entry, so two Chain chips give Chain level 2.
			if (!chip.GetCoreObject().GetComponent<ChipController>().IsDisabled())
			{
				var chipCore = (ChipCore)chip.GetCurrentCore();
				currentActivatedChips.AddChip(chipCore.GetCoreChipType());
			}
		}
	}

	private List<CoreController> FilterChipCores(List<CoreController> cores)
	{
		var result = new List<CoreController>();

		foreach (var core in cores)
		{
			if (core.GetCurrentCore() is ChipCore)
			{
				result.Add(core);
            }
        }

		return result;
	}

	public void SelectCore()
	{
		if (isSelected) { return; }

		HighLightCore();

		SetCoreRangeSprite(true);

		isSelected = true;
	}
	public void DeselectCore()
	{
		if (!isSelected) { return; }

		DisableHighLightCore();

		isSelected = false;
	}

	public void HighLightCore()
    {
		highlightCount++;
		if (highlightCount > 1) { return; }

		TweenController.DOColor(coreSpriteRenderer, coresDataStore.GetHighLightedCoreColor(), TweenDuration.Super_Short, true, null);

		if (currentCore is ChipCore)
        {
			((ChipCore)currentCore).SetChipRangeState(this, true);
		}

		SetCoreSortingLayer(true);
	}

	public void DisableHighLightCore(bool snapDisable = false)
	{
		// For non-chip cores the range sprite is hidden and the sorting order reset on every call.
		// The color tween and chip range wait until the count reaches 0.
		highlightCount--;
		if (!IsCoreChip())
        {
			SetCoreRangeSprite(false);
        }

		SetCoreSortingLayer(false);
		if (snapDisable)
        {
			// snapDisable forces the count to 0 and hides the range for any core type.
			highlightCount = 0;
			SetCoreRangeSprite(false);
		}
		if (highlightCount > 0) { return; }

		TweenController.DOColor(coreSpriteRenderer, GetCoreColor(), TweenDuration.Super_Short, true, null);
		
		if (currentCore is ChipCore)
		{
			((ChipCore)currentCore).SetChipRangeState(this, false);
		}

		// Brings a count that went negative from extra disable calls back to 0.
		highlightCount = 0;
	}

	public void SetCoreRangeSprite(bool showPreview)
    {
		currentCore.PreviewCore(this, showPreview);
    }

	public void SetCoreSortingLayer(bool isHighlighted)
	{
		if (isHighlighted)
		{
			// Adding 10 lifts a highlighted core above pieces at its normal order.
			GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = currentCore.coreSortingOrder + 10;
		}
		else
		{
			GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = currentCore.coreSortingOrder;
		}
	}
	

	public void AddWall()
	{
		isWalled = true;
		
		Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Core_Change, default);
		// The wall sprite is set directly here, and RefreshCoreHealth then adds the wall health
		// bonus.
		coreSpriteRenderer.sprite = Singleton<CoresDataStore>.Instance.GetWalledCoreSprite();
		RefreshCoreHealth();
	}

	public bool CanAddWall()
    {
		return !isWalled;
    }

	public void ClockCore()
    {
		// Acts only on clockable cores and only when the state changes.
		if (!currentCore.isClockable) { return; }
		if (isClocked) { return; }

		isClocked = true;

		if (GetComponent<SpritePulseEffector>() != null)
		{
			GetComponent<SpritePulseEffector>().StopEffect();
		}

		coreSpriteRenderer.color = GetCoreColor();

		// Outside build mode a clocked core's collider is turned off. EnterBuildMode turns it back
		// on, and ExitBuildMode turns it off again if the core is still clocked.
		if (!isBuildMode)
        {
			GetComponent<Collider2D>().enabled = false;
		}
    }

	public void UnClockCore()
	{
		if (!currentCore.isClockable) { return; }
		if (!isClocked) { return; }

		isClocked = false;
		if (GetComponent<SpritePulseEffector>() != null)
		{
			GetComponent<SpritePulseEffector>().StopEffect();
		}

		coreSpriteRenderer.color = GetCoreColor();

		if (!isBuildMode)
		{
			GetComponent<Collider2D>().enabled = true;
		}
	}

	private Color GetCoreColor()
    {
		if (isClocked)
		{
			return Singleton<CoresDataStore>.Instance.GetClockedCoreColor();
		}
		return Color.white;
    }

	public void EnterBuildMode()
    {
		GetComponent<Collider2D>().enabled = true;
		isBuildMode = true;
    }

	public void ExitBuildMode()
    {
		isBuildMode = false;
		if (isClocked)
		{
			GetComponent<Collider2D>().enabled = false;
		}

	}
}
