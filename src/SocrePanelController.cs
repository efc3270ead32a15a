/*
 * Fills one score row. The title is localized when a key exists and used as literal text
 * otherwise. The value gets an optional " pts." suffix. Each text has a twin wrapped in a
 * TextMeshPro white mark tag, so the background draws a highlight box of the same size.
 */
using TMPro;
using UnityEngine;

public class SocrePanelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scorePanelTitleText, scorePanelTitleBackground;
    [SerializeField] private TextMeshProUGUI scorePanelValueText, scorePanelValueBackground;

    public void SetPanel(ScoreRatingContainer scoreRating, bool addPts = true)
    {
        // Title
        string value = scoreRating.title;
        // Titles can be given either as localization IDs or as raw text.
        if (Singleton<LocalizationSystem>.Instance.HasIDString(scoreRating.title))
        {
            value = Singleton<LocalizationSystem>.Instance.GetIDString(scoreRating.title);
        }
        scorePanelTitleText.text = value;
        scorePanelTitleBackground.text = "<mark=#ffffff>" + value + "</mark>";

        // Value
        if (addPts)
        {
            scorePanelValueText.text = scoreRating.value.ToString() + " pts.";
            scorePanelValueBackground.text = "<mark=#ffffff>" + scoreRating.value.ToString() + " pts.</mark>";
        }
        else
        {
            scorePanelValueText.text = scoreRating.value.ToString();
            scorePanelValueBackground.text = "<mark=#ffffff>" + scoreRating.value.ToString() + "</mark>";
        }
       


    }
}
