/*
 * Serializable list of chip types from active neighbouring chips, where duplicates are kept and
 * count toward a chip's level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ChipsContainer
{
	[SerializeField] private List<ChipTypes> activatedChipsList = new List<ChipTypes>();

	public ChipsContainer()
    {
		activatedChipsList = new List<ChipTypes>();
	}

	public void SetChips(List<ChipTypes> activatedChipsList)
    {
		this.activatedChipsList = activatedChipsList;
	}

	public void AddChip(ChipTypes chipType)
    {
		activatedChipsList.Add(chipType);
    }

	public int GetChipLevel(ChipTypes chipType)
    {
		// The level is the number of entries equal to chipType: two Chain entries give level 2,
		// and an absent type gives 0.
		return activatedChipsList.Where(chip => chip == chipType).Count();
    }

	public int GetChipsCount()
    {
		return activatedChipsList.Count;
    }

	public void ResetChips()
    {
		activatedChipsList = new List<ChipTypes>();
	}

	public bool IsChipActivated(ChipTypes chipType)
    {
		return activatedChipsList.Contains(chipType);
	}
}
