/*
 * Plays the logos one after another: each is made fully transparent, fades in, then fades out from
 * the fade-in's completion callback. After the last logo, the main menu is requested through
 * ScenesManager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
public class IntroSceneManager : MonoBehaviour
{
    [SerializeField] private TweenDuration animationDuration;
    [SerializeField] private List<SpriteRenderer> logosList;
    [SerializeField] private Color alpha0Color;
    private void Start()
    {
        // The GoToLab preference is reset to 0 every time the intro starts.
        PlayerPrefs.SetInt("GoToLab", 0);
        TestingManager.Instance.DisableTestingManager();
        StartCoroutine(PlayIntroAnimation());
    }
    private IEnumerator PlayIntroAnimation()
    {
        // Set all to alpha0
        foreach(SpriteRenderer logo in logosList)
        {
            logo.color = alpha0Color;
        }

        // Allows twice the animation duration per logo, covering the fade in and the fade out. The
        // next logo starts only after that wait.
        WaitForSeconds delay = new WaitForSeconds(TweenDataStore.GetTweenDuration(animationDuration) * 2);
        int index = 0;
        // A do-while runs the body before checking the count.
        do
        {
            ImageSystem.Alphalizer(logosList[index], 1, animationDuration, true, 
            () =>
            {
                ImageSystem.Alphalizer(logosList[index], 0, animationDuration);
            });
            yield return delay;
            index++;
        } while (index < logosList.Count);
        LoadMainMenuScene();
    }
    public void LoadMainMenuScene()
    {
        ScenesManager.Instance.GoToMainMenuScene();
    }
}
