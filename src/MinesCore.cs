/*
 * Turret core for a mine section, holding the mine asset, a section object, a maximum mine count
 * and a recharge rate. Highlighting follows the mine's activatableChips and is off when the core
 * is not chipable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Mine Core", menuName = "ScriptableObjects/New Core/Mine Core")]
public class MinesCore : TurretCore
{
    public Mine coreMine                                = null;
    public GameObject minesSectionObject                = null;

    public int maxMinesCount                            = 0;
    public float minesRechargeRate                      = 0f;

    public override bool CanBeHighlighted(ChipTypes ChipType)
    {
        if (!isChipable)
        {
            return false;
        }

        if (coreMine.activatableChips.IsChipActivated(ChipType))
        {
            return true;
        }

        return false;
    }
}
