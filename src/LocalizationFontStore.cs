/*
 * Maps each language to a TextMeshPro font asset through a serialized list of language/font pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationFontStore : Singleton<LocalizationFontStore>
{
    [SerializeField]
    private List<Font> fontsList;

    public TMPro.TMP_FontAsset GetTMP_FontAsset(Languages language)
    {
        // Linear search; if a language appears twice, the first entry wins.
        foreach (Font font in fontsList)
        {
            if (font.language == language)
            {
                return font.languageFont;
            }
        }
        // An unknown language is logged and null is returned, which callers assign as the font.
        Debug.LogError(language.ToString() + " font is not avilable in LocalizationFontStore");

        return null;
    }
}

/// <summary>
/// Serializable so Unity can edit these pairs in the inspector; as a global-namespace type, this
/// Font takes precedence over UnityEngine.Font in files importing UnityEngine.
/// </summary>
[System.Serializable]
public class Font
{
    public Languages language;
    public TMPro.TMP_FontAsset languageFont;
}
