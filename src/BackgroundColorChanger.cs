/*
 * Picks a random color preset for the main camera background and walks through its colors in
 * order. SetBackgroundColor must run first, because it fills colorsList and shows the first color.
 * Each LoadNextColor step passes a completion callback that calls LoadNextColor again, so the
 * chain stops once index passes the last color.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundColorChanger : SceneSingleton<BackgroundColorChanger>
{
    [SerializeField] private Camera mainCamera;
    [SerializeField] List<BackgroundColorPreset> backgroundColorPresetsList;
    private List<Color> colorsList;
    private float delay;
    private int index = -1;

    public void SetBackgroundColor()
    {
        colorsList = backgroundColorPresetsList[Random.Range(0, backgroundColorPresetsList.Count)].colorsList;
        mainCamera.backgroundColor = colorsList[0];
    }

    public void StartBackgroundColorChange(float gameTime)
    {
        // Spreads gameTime over the gaps between colors: 5 colors and 60 seconds give 15 seconds
        // per step.
        delay = gameTime / (colorsList.Count - 1);
        index = 0;
        LoadNextColor();
    }

    public void ResetBackgroundColor()
    {
        colorsList = backgroundColorPresetsList[Random.Range(0, backgroundColorPresetsList.Count)].colorsList;
        // Index 0 is treated as already shown, so LoadNextColor advances to 1; the delay from the
        // last StartBackgroundColorChange is reused.
        index = 0;
        LoadNextColor();
    }

    public void LoadNextColor()
    {
        index++;

        if (index >= colorsList.Count)
        {
            return;
        }

        TweenController.DOCameraColor(mainCamera, colorsList[index], delay, false, () => { LoadNextColor(); });
    }
}

[System.Serializable]
public class BackgroundColorPreset
{
    public List<Color> colorsList;
}
