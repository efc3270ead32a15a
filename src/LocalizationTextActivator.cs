/*
 * Fills a TextMeshPro text with the localized string for IDString and, optionally, the language's
 * font. This happens on enable and on each language change. Subscription to OnLanguageChange
 * follows enable and disable as in the font activator. The public UpdateText overload lets callers
 * show another ID or raw text. A later language change or re-enable still restores the IDString
 * text, because both use the parameterless overload.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Guarantees the GetComponent lookup in OnEnable finds a text component.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizationTextActivator : MonoBehaviour
{
    private TextMeshProUGUI ConnectedText;

    [SerializeField]
    private string IDString;

    /// <summary>
    /// When false, only the text changes and the font is left alone.
    /// </summary>
    [SerializeField]
    private bool ChangeFont = true;

    private LocalizationSystem localizationSystem;
    private Languages currentLanguage;



    private void OnEnable()
    {
        if (ConnectedText == null)
        {
            ConnectedText = GetComponent<TextMeshProUGUI>();

        }

        if (localizationSystem == null)
        {
            localizationSystem = LocalizationSystem.Instance;
        }


        if (localizationSystem != null)
        {
            localizationSystem.OnLanguageChange += ChangeLanguage;
            currentLanguage = localizationSystem.GetCurrentLanguage();
            UpdateText();
        }

    }

    private void OnDisable()
    {
        if (localizationSystem != null)
        {
            localizationSystem.OnLanguageChange -= ChangeLanguage;
        }
    }



    private void ChangeLanguage(Languages newLanguage)
    {
        currentLanguage = newLanguage;
        UpdateText();
    }


    private void UpdateText()
    {
        if (localizationSystem == null)
        {
            // Without a localization system the text is left untouched.
            return;
        }

        // IDString is a lookup key, not display text.
        ConnectedText.text = localizationSystem.GetIDString(IDString);


        if (ChangeFont)
        {
            ConnectedText.font = LocalizationFontStore.Instance?.GetTMP_FontAsset(currentLanguage);
        }
    }

    public void UpdateText(string strID, bool GetID = true)
    {
        if (localizationSystem == null)
        {
            return;
        }

        if (GetID)
        {
            ConnectedText.text = localizationSystem.GetIDString(strID);
        }
        else
        {
            // With GetID false, strID is shown verbatim with no lookup.
            ConnectedText.text = strID;
        }

        if (ChangeFont)
        {
            // Reads the language from the system directly rather than from currentLanguage.
            ConnectedText.font = LocalizationFontStore.Instance?.GetTMP_FontAsset(localizationSystem.GetCurrentLanguage());
        }
    }
}
