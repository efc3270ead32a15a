/*
 * Prices tree rewards from a rarity multiplier, a scrap base and a per-sub-index step, rounded up
 * to multiples of 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeTreeDataStore : Singleton<UpgradeTreeDataStore>
{
    [SerializeField] private List<RarityTreeValue> rarityTreeValuesList;
    [SerializeField] private float scrapBaseValue = 10f;
    [SerializeField] private float subRate = .5f;

    /// <summary>
    /// Returns the first matching entry's value, or 1 when no entry lists the rarity.
    /// </summary>
    private float GetRarityValue(RarityTypes rarity)
    {
        foreach (var rarityTreeValue in rarityTreeValuesList)
        {
            if (rarityTreeValue.rarity == rarity)
            {
                return rarityTreeValue.rarityValue;
            }
        }

        return 1;
    }

    /// <summary>
    /// For example, scrapBaseValue 10, baseValue 2, rarity value 1.5, subIndex 2 and subRate 0.5
    /// give 20 × 1.5 + 2 × 0.5 × 20 = 50.
    /// </summary>
    public int GetRewardPrice(RarityTypes rarity, float baseValue, int subIndex)
    {
        var newBaseValue = scrapBaseValue * baseValue;
        
        if (subIndex == 0)
        {
            return RoundTo5(newBaseValue * GetRarityValue(rarity));
        }
    
        return RoundTo5((newBaseValue * GetRarityValue(rarity)) + (subIndex * subRate * newBaseValue));
    }
    
    /// <summary>
    /// Rounds the magnitude up and keeps the sign: 31 gives 35, and -31 gives -35.
    /// </summary>
    public int RoundTo5(float value) { return (int)(Mathf.Sign(value) * Mathf.Ceil(Mathf.Abs(value) / 5) * 5); }
}

[System.Serializable]
public class RarityTreeValue
{
    public RarityTypes rarity;
    public float rarityValue;
}
