/*
 * Turret core that spawns mines, holding the mine asset and spawn count, radius and rate settings.
 * It highlights for a chip only when chipable and the mine's activatableChips has that chip type
 * activated.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New MineSpawner Core", menuName = "ScriptableObjects/New Core/MineSpawner Core")]
public class MineSpawnerCore : TurretCore
{
    public Mine coreMine                            = null;

    public float minesCountPerSpawn                 = 5f;
    public float spawnRadius                        = 0.5f;

    public float minesSpawnRate                     = 0f;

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
