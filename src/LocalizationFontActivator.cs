/*
 * Keeps a TextMeshPro text's font matching the current language. On enable it subscribes to
 * OnLanguageChange and applies the font at once. On disable it unsubscribes, so a disabled object
 * ignores changes and catches up on its next enable. If no LocalizationSystem exists at enable,
 * nothing subscribes and the font is left as it was.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class LocalizationFontActivator : MonoBehaviour
{
    private TextMeshProUGUI ConnectedText;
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
            // Cached once; a system that appears later is only picked up on a later enable while
            // this is still null.
            localizationSystem = LocalizationSystem.Instance;
        }


        if (localizationSystem != null)
        {
            localizationSystem.OnLanguageChange += ChangeLanguage;
            currentLanguage = localizationSystem.GetCurrentLanguage();
            SetFont();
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
        SetFont();
    }

    private void SetFont()
    {
        if (localizationSystem != null)
        {
            // A missing font store or a language without a font leaves the text with a null font.
            ConnectedText.font = LocalizationFontStore.Instance?.GetTMP_FontAsset(currentLanguage);
        }
    }
}
