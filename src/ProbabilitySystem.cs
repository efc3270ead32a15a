/*
 * Weighted random pick of an index. MakeCumulativeByProbabilityRarity rescales raw weights so they
 * sum to 100 and turns them into running totals. GetItemByProbabilityRarity then rolls a number
 * and returns the first index whose total reaches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProbabilitySystem
{
    public static int GetItemByProbabilityRarity(List<float> cumulativeByRarity)
    {
        // Integer Random.Range excludes the upper bound, so the roll is a whole number from 1 to
        // 99.
        float random = Random.Range(1, 100);

        for (int i = 0; i < cumulativeByRarity.Count; i++)
        {
            if(random <= cumulativeByRarity[i])
            {
                return i;
            }
        }

        // Index 0 is the fallback, for example on an empty list.
        return 0;
    }

    public static List<float> MakeCumulativeByProbabilityRarity(List<float> probabilityRarity)
    {
        float cumulative = 0;
        List<float> result = new List<float>();
        float modifer = GetprobabilityByRarityModifer(probabilityRarity);
        
        for(int i = 0; i < probabilityRarity.Count; i++)
        {
            // Weights 1 and 3 give a modifier of 25 and totals 25 and 100, so rolls up to 25 pick
            // index 0.
            cumulative += probabilityRarity[i] * modifer;
            result.Add(cumulative);
        }

        return result;
    }

    private static float GetprobabilityByRarityModifer(List<float> probabilityRarity)
    {
        float sum = 0;

        for (int i = 0; i < probabilityRarity.Count; i++)
        {
            sum+= probabilityRarity[i];
        }

        return 100f / sum;
    }
}
