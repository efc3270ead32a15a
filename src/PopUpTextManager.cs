/*
 * Queues pop-up messages and shows them one at a time. The add methods build the text, including a
 * colored percent when one is given, and enqueue a PopUpContent. isPlaying marks that a pop-up is
 * on screen. A new item spawns at once only when none is playing. Otherwise PopUpTextController
 * calls SpawnNextPopUpText when its tween ends, which shows the next item or clears isPlaying.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PopUpTextManager : SceneSingleton<PopUpTextManager> {
    [SerializeField]
    private TweenDuration tweenDuration = TweenDuration.Short;
    private Queue<PopUpContent> popUpTextsQueue;
    [SerializeField]
    private RectTransform startRectTransform, endRectTransform;

    private bool isPlaying;
    private void Start() {
        popUpTextsQueue = new Queue<PopUpContent>();
    }

    /// <summary>
    /// Two lines are always right-aligned, even when neither carries a percent.
    /// </summary>
    public void AddPopUpText(string firstText, string secondText, float firstPercent = 0, float secondPercent = 0) {
        string firstLine = buildPopUpTextString(firstText, firstPercent);
        string secondLine = buildPopUpTextString(secondText, secondPercent);
        PopUpContent popUpContent = new PopUpContent();
        popUpContent.text = firstLine + "\n" + secondLine;
        popUpContent.alignmentOption = TextAlignmentOptions.MidlineRight;
        QueuePopUpText(popUpContent);
    }
    public void AddPopUpText(string text, float percent = 0) {
        // Empty text is ignored, so nothing is queued.
        if (text == "") {
            return;
        }
        PopUpContent popUpContent = new PopUpContent();
        popUpContent.text = buildPopUpTextString(text, percent);
        // Plain text is centred, while text with a percent is right-aligned.
        if (percent == 0) {
            popUpContent.alignmentOption = TextAlignmentOptions.Center;
        }
        else {
            popUpContent.alignmentOption = TextAlignmentOptions.MidlineRight;
        }
        QueuePopUpText(popUpContent);
    }

    private void QueuePopUpText(PopUpContent popUpContent) {
        popUpTextsQueue.Enqueue(popUpContent);

        // When a pop-up is already playing, the item waits in the queue for SpawnNextPopUpText.
        if (!isPlaying && popUpTextsQueue.Count != 0) {
            isPlaying = true;
            SpawnPopUpText();
        }
    }

    private void SpawnPopUpText() {
        GameObject popUp = MasterPool.Get(PrefabTypes.UI_PopUpText, this.transform);
        ObjectSystem.ReScale(popUp, 1);
        
        PopUpContent popUpContent = popUpTextsQueue.Dequeue();
        popUp.GetComponent<PopUpTextController>().SetPopUpText(popUpContent, startRectTransform, endRectTransform, this.tweenDuration);
        isPlaying = true;
    }

    public void SpawnNextPopUpText() {
        // Once the queue is empty, isPlaying is cleared so the next added text spawns immediately.
        if (isPlaying) {
            if (popUpTextsQueue.Count != 0) {
                isPlaying = true;
                SpawnPopUpText();
            }
            else {
                isPlaying = false;
            }
        }
    }

    private string buildPopUpTextString(string str, float percent = 0) {
        // For example, 0.15 appends " +15%" and -0.1 appends " -10%", since a negative number
        // prints its own sign. Both are wrapped in a TextMeshPro color tag chosen by
        // RewardDataStore.
        if (percent != 0) {
            Color color = Singleton<RewardDataStore>.Instance.GetRewardPercentBuffColor(percent);
            if (percent < 0) {
                str += 
                    " <color=#" + ColorHelper.GetHexCode(color)
                    + "> " + (percent * 100) + "% </color>";
            }
            else {
                str += 
                    " <color=#" + ColorHelper.GetHexCode(color) 
                    + "> +" + (percent * 100) + "% </color>";
            }
        }

        return str;
    }
}
/// <summary>
/// Holds the text and alignment for one queued pop-up.
/// </summary>
public class PopUpContent {
    public string text;
    public TextAlignmentOptions alignmentOption;
}
