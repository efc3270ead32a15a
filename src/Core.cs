/*
 * Abstract base for every core asset. Concrete cores implement spawning, previewing, building,
 * stunning, enabling and disabling against a CoreController, which owns the spawned object. The
 * base supplies the shared destruction step, the localized title and a default of no chip
 * highlighting.
 */
using UnityEngine;

public abstract class Core : ScriptableObject
{
    [SerializeField]
    protected string coreNameID                 = null;

    public int coreSortingOrder                 = 1;

    [Space]
    public float CoreHealth                     = 0;
    public int coreHeat                         = 1;
    public int coreRatePrize                    = 1;
    /// <summary>
    /// Number of scraps DestroyCore spawns at the core's position.
    /// </summary>
    public int coreScraps                       = 1;

    /// <summary>
    /// Subclasses' CanBeHighlighted returns false when this is cleared.
    /// </summary>
    [Space]
    public bool isChipable                      = true;
    public bool isClockable                     = true;

    #region Core Functions

    public abstract void BuildCore(CoreController coreController);

    /// <summary>
    /// Every destroyed core drops coreScraps scraps at its position (none in the menu's lab sandbox,
    /// which has no ScrapsManager); overrides call this first.
    /// </summary>
    public virtual void DestroyCore(CoreController coreController)
    {
        SceneSingleton<ScrapsManager>.Instance?.SpawnScraps(coreController.transform.position, coreScraps, Singleton<PlayerDataStore>.Instance.GetScrapSpriteList(), false);
    }

    public abstract void DisableCoreArt(CoreController coreController);

    public abstract void DisableCore(CoreController coreController);

    public abstract void ActivateCore(CoreController coreController);

    public abstract void SpawnCoreObject(CoreController coreController);

    public abstract void PreviewCore(CoreController coreController, bool showPreview = false);

    /// <summary>
    /// Default does nothing; only cores that react to stun override it.
    /// </summary>
    public virtual void StunCore(CoreController coreController, bool isStunned) { }

    public abstract Sprite GetCoreSprite();

    #endregion

    public virtual void RefreshCore(CoreController coreController)
    {
        if (!isChipable)
        {
            return;
        }
    }

    #region Getters
    /// <summary>
    /// coreNameID is a localization key, not display text.
    /// </summary>
    public virtual string GetCoreTitle() { return Singleton<LocalizationSystem>.Instance.GetIDString(coreNameID); }

    /// <summary>
    /// Base cores never highlight for a chip; chip-aware subclasses override this.
    /// </summary>
    public virtual bool CanBeHighlighted(ChipTypes ChipType) { return false; }
    #endregion
}
