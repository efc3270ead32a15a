/*
 * Switches the localization system to this button's configured language and exposes that language
 * to callers.
 */
using UnityEngine;

public class LanguageChangerButton : MonoBehaviour
{

    [SerializeField]
    private Languages buttonLanguage;

    [SerializeField]
    private GameObject buttonTick;


    public void ChangeLangauge()
    {
        // Does nothing when there is no LocalizationSystem instance.
        if(LocalizationSystem.Instance != null)
        {
            // ChangeLanguage is called only for an actual switch, not when the button's language
            // is already current.
            if (LocalizationSystem.Instance.GetCurrentLanguage() != buttonLanguage)
            {
                LocalizationSystem.Instance.ChangeLanguage(buttonLanguage);
            }
        }
    }

    public Languages GetButtonLanguage()
    {
        return buttonLanguage;
    }
}
