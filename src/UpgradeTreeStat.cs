/*
 * Draws one stat row as bars. Zero hides the row; otherwise every bar drops to half alpha and the
 * first value bars go to full, so value 3 with five bars lights bars 0 to 2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTreeStat : MonoBehaviour
{
    [SerializeField]
    private StatTypes statType;
    [SerializeField]
    private List<Image> statBars;

    public StatTypes GetStatType()
    {
        return statType;
    }

    public bool IsStatType(StatTypes statType)
    {
        return this.statType == statType;
    }

    public void SetStat(int value)
    {
        if (value == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // A row with no bars is only shown or hidden.
        if (statBars.Count > 0)
        {
            foreach (Image bar in statBars)
            {
                ImageSystem.Alphalizer(bar, 0.5f);
            }

            for (int i = 0; i < value; i++)
            {
                ImageSystem.Alphalizer(statBars[i], 1f);
            }
        }
    }
}
