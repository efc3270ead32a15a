/*
 * Routes every scene change through FadeTranstion. The full-screen image fades in over
 * Super_Short. When that completes, its fade-out starts and the scene load is called. Scenes load
 * by build index, by a given name, or by one of the three stored scene names.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ScenesManager : Singleton<ScenesManager>
{
    [SerializeField] private Image fadeSceneBackground;
    public void GoToScene(int sceneNumber)
    {
        FadeTranstion(() =>
        {
            SceneManager.LoadScene(sceneNumber);
        });
    }
    public void GoToSceneName(string sceneName)
    {
        FadeTranstion(() =>
        {
            SceneManager.LoadScene(sceneName);
        });
    }
    public void GoToMainMenuScene()
    {
        FadeTranstion(() =>
        {
            SceneManager.LoadScene(mainMenuSceneName);
        });
    }
    public void GoToGameScene()
    {
        FadeTranstion(() =>
        {
            SceneManager.LoadScene(gameSceneName);
        });
    }
    public void GoToIntroScene()
    {
        FadeTranstion(() =>
        {
            SceneManager.LoadScene(introScene);
        });
    }
    public static void ExitApplication()
    {
        Application.Quit();
    }
    private void FadeTranstion(Action OnComplete)
    {
        // The load happens only in the fade-in's completion callback, so the screen is covered
        // before the scene switches.
        ImageSystem.Alphalizer(fadeSceneBackground, 1, TweenDuration.Super_Short, true, () =>
        {
            // The fade-out is started before the load call, in the same callback.
            ImageSystem.Alphalizer(fadeSceneBackground, 0, TweenDuration.Short);
            OnComplete();
        });
    }
    #region Scene Names
    /// <summary>
    /// Names passed to SceneManager.LoadScene by the GoTo...Scene methods. Each must match a scene
    /// in the build settings.
    /// </summary>
    private static string mainMenuSceneName = "MainMenuScene";
    private static string gameSceneName = "GameScene";
    private static string introScene = "IntroScene";
    #endregion
}
