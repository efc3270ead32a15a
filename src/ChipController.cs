/*
 * Drives a chip piece's sprite and range indicator, and records whether the chip is disabled. Each
 * change to that state asks PlayerBuildingManager to refresh cores, and
 * CoreController.RefreshChipsContainer skips chips whose IsDisabled is true. PreviewChip creates
 * the pooled range object on first use, so SetChipRangeState needs a preview to have run first.
 */
using UnityEngine;

public class ChipController : MonoBehaviour
{
    private SpriteRenderer chipBodySprite;
	private CoreController coreController;
	private ChipTypes chipType;

	private GameObject chipRange;

	private bool isDisabled;

	private void OnEnable()
	{
		chipBodySprite = GetComponent<SpriteRenderer>();
	}

    public void DisableChipArt()
    {
		chipBodySprite.sprite = null;
    }

	public void DisableCore()
    {
		isDisabled = true;
		SceneSingleton<PlayerBuildingManager>.Instance.RefershCores();
	}

	public void ActivateCore()
    {
		isDisabled = false;
		SceneSingleton<PlayerBuildingManager>.Instance.RefershCores();
	}

	public bool IsDisabled()
    {
		return isDisabled;
    }

	public void PreviewChip(Core core, bool showPreview = false)
	{
		chipBodySprite.sprite = core.GetCoreSprite();

		if (chipRange == null)
        {
			chipRange = MasterPool.CreateNew(PrefabTypes.Range_Chip, transform);
        }

		chipRange.SetActive(showPreview);
	}

	public void SetChipRangeState(bool state)
    {
		chipRange.SetActive(state);
    }

	public void BuildChip(CoreController coreController, Core core)
	{
		this.coreController = coreController;

		// The cast means BuildChip accepts only ChipCore instances; any other Core type throws
		// InvalidCastException.
		ChipCore chipCore = (ChipCore)core;
		chipBodySprite.sprite = chipCore.GetCoreSprite();
		chipType = chipCore.coreChip.chipType;
	}



}
