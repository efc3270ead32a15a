/*
 * Shows one pooled pop-up text. It sets the text, fades it out, and slides it from a start anchor
 * to an end anchor. When the slide finishes, Disable asks PopUpTextManager for the next queued
 * text and returns this object to the pool. The fade and the slide share one duration.
 */
using TMPro;
using UnityEngine;

public class PopUpTextController : MonoBehaviour
{
    private TextMeshProUGUI popUpText;
    private RectTransform rectTransform;

    private void Awake() {
        popUpText = GetComponent<TextMeshProUGUI>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetPopUpText(PopUpContent popUpContent,
        RectTransform startRectTransform, RectTransform endRectTransform, TweenDuration tweenDuration) {
        popUpText.text = popUpContent.text;
        popUpText.alignment = popUpContent.alignmentOption;

        // The first call snaps to full alpha at once; the second fades it out over the duration.
        ImageSystem.Alphalizer(popUpText, 1, tweenDuration, true);
        ImageSystem.Alphalizer(popUpText, 0, tweenDuration, false);
        // Leftover tweens from an earlier use of this pooled object are killed before the position
        // is reset to the start and the move begins.
        rectTransform.anchoredPosition = startRectTransform.anchoredPosition;
        TweenController.KillTweens(rectTransform);
        TweenController.LocalRectMove(rectTransform, endRectTransform, tweenDuration, true, Disable);

    }

    private void Disable() {
        // The next text is requested before this object goes back to the pool.
        PopUpTextManager.Instance.SpawnNextPopUpText();
        MasterPool.ReturnToPoolTransform(this.gameObject, PrefabTypes.UI_PopUpText, false);
    }
}
