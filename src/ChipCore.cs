/*
 * Core asset for a chip: it spawns the chip prefab under the CoreController and forwards preview,
 * build, enable and range-display calls to the ChipController on that spawned object. It also
 * keeps the chipsCount achievement tally. SpawnCoreObject must run first, because every other call
 * looks the object up through GetCoreObject and does nothing when it is absent. Build and destroy
 * both change the tally only when the core targets an enemy layer, so the +1 and -1 stay paired.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Chip Core", menuName = "ScriptableObjects/New Core/New Chip Core")]
public class ChipCore : Core
{
    public Chip coreChip                        = null;

    private ChipController chipController       = null;

    #region Getters
    /// <summary>
    /// Reads through coreChip, so the asset must have a chip assigned.
    /// </summary>
    public ChipTypes GetCoreChipType() { return coreChip.chipType; }
    #endregion

    #region Core Functions
    public override void SpawnCoreObject(CoreController coreController)
    {
        coreController.SetCoreObject(Instantiate(coreChip.chipObject, coreController.transform));
    }

    public override void PreviewCore(CoreController coreController, bool showPreview = false)
    {
        if (coreController.GetCoreObject() != null)
        {
            // Unlike the enable and disable calls, there is no null-conditional here, so the
            // spawned chip object must carry a ChipController.
            coreController.GetCoreObject().GetComponent<ChipController>().PreviewChip(this, showPreview);
        }
    }

    public override void BuildCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            // BuildChip receives both the controller and this asset, so the chip can read its
            // configuration from the core.
            coreController.GetCoreObject().GetComponent<ChipController>().BuildChip(coreController, this);

        }

        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.chipsCount, 1);
        }
    }

    public override void DestroyCore(CoreController coreController)
    {
        // Scraps are dropped by the base call before the tally is lowered.
        base.DestroyCore(coreController);

        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.chipsCount, -1);
        }
    }

    public override void DisableCoreArt(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            // Clears the sprite on the spawned object's root SpriteRenderer, so the object must
            // have one.
            coreController.GetCoreObject().GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    public override void DisableCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<ChipController>()?.DisableCore();
        }
    }

    public override void ActivateCore(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<ChipController>()?.ActivateCore();
        }
    }

    public override Sprite GetCoreSprite()
    {
        return coreChip.chipSprite;
    }
    #endregion

    public void SetChipRangeState(CoreController coreController, bool state)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<ChipController>()?.SetChipRangeState(state);
        }
    }
}
