/*
 * Singleton holding inspector-set visuals for cores: the clocked and highlighted tints, the
 * walled-core health bonus and sprite, and two sprite lists that map a health fraction to a
 * damage-stage sprite.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

public class CoresDataStore : Singleton<CoresDataStore>
{
    [Space]
    [Header("Clocking")]
    [SerializeField]
    private Color clockedCoreColor;

    [Space]
    [Header("Walled Core")]
    [SerializeField]
    private float walledCoreAddedHealth = 0f;
    [SerializeField]
    private Sprite walledCoreSprite     = null;

    [Space]
    [Header("Highlight Core")]
    [SerializeField]
    private Color highLightedCoreColor;

    [Space]
    [SerializeField]
    private List<Sprite> coreHealthSprites  = null;
    [SerializeField]
    private List<Sprite> mainCoreHealthSprites = null;

    #region Getters
    public Color GetClockedCoreColor() { return clockedCoreColor; }
    public float GetWalledCoreAddedHealth() { return walledCoreAddedHealth; }
    public Sprite GetWalledCoreSprite() { return walledCoreSprite; }
    public Color GetHighLightedCoreColor() { return highLightedCoreColor; }
    #endregion

    #region Core Functions
    /// <summary>
    /// Splits 0..1 into Count equal bands and returns the sprite for the band. With 4 sprites each
    /// band is 0.25, so 0.6 gives 2.4, which truncates to index 2. The early return keeps 1.0 from
    /// computing index 4, one past the end. The list must not be empty.
    /// </summary>
    public Sprite GetCoreHealthSprite(float healthPercent)
    {
        if (healthPercent >= 1)
        {
            return coreHealthSprites[coreHealthSprites.Count - 1];
        }

        float healthDivision = (1f / coreHealthSprites.Count);
        float healthSpriteIndex = healthPercent / healthDivision;

        return coreHealthSprites[(int)healthSpriteIndex];
    }

    /// <summary>
    /// Same banding as GetCoreHealthSprite, over the main core's sprite list.
    /// </summary>
    public Sprite GetMainCoreHealthSprite(float healthPercent)
    {
        if (healthPercent >= 1)
        {
            return mainCoreHealthSprites[mainCoreHealthSprites.Count - 1];
        }

        float healthDivision = (1f / mainCoreHealthSprites.Count);
        float healthSpriteIndex = healthPercent / healthDivision;

        return mainCoreHealthSprites[(int)healthSpriteIndex];
    }
    #endregion
}
