using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Typed input, a stand-in for keyboard, mouse and the buttons set in the editor:
/// wait S | key K | hold K S | down K | up K | mouse X Y | click B | button Name | slider Name V | show
/// </summary>
public class Commands
{
    public const float FrameTime = 1f / 60f;
    private readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }

        switch (words[0])
        {
            case "wait": Wait(Number(words[1])); break;
            case "key": Key(ParseKey(words[1]), FrameTime); break;
            case "hold": Key(ParseKey(words[1]), Number(words[2])); break;
            case "down": Host.SetKey(ParseKey(words[1]), true); Wait(FrameTime); break;
            case "up": Host.SetKey(ParseKey(words[1]), false); Wait(FrameTime); break;
            case "button": Button(words[1]); break;
            case "mouse": Host.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0); Wait(FrameTime); break;
            case "click": Click(int.Parse(words[1])); break;
            case "slider": Slider(words[1], Number(words[2])); break;
            case "show": Show(); break;
            default: output.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    public void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            Host.Step(FrameTime);
        }
    }

    private void Key(KeyCode key, float seconds)
    {
        Host.SetKey(key, true);
        Wait(seconds);
        Host.SetKey(key, false);
        Wait(FrameTime);
    }

    private void Click(int button)
    {
        Host.SetMouseButton(button, true);
        Wait(FrameTime);
        Host.SetMouseButton(button, false);
        Wait(FrameTime);
    }

    /// <summary>
    /// Clicks the button on the object of that name, only when Unity's Selectable would take the click: active,
    /// interactable, under no CanvasGroup that is not interactable, not scaled to 0 and, in the main menu, in the camera's view.
    /// </summary>
    private void Button(string name)
    {
        Button button = Clickable<Button>(name);
        if (button != null)
        {
            Catch(button.onClick.Invoke);
        }
    }

    /// <summary>
    /// Moves the slider of that name to the value, as a drag does; its onValueChanged fires.
    /// </summary>
    private void Slider(string name, float value)
    {
        Slider slider = Clickable<Slider>(name);
        if (slider != null)
        {
            Catch(() => slider.value = value);
        }
    }

    private T Clickable<T>(string name) where T : Selectable
    {
        T[] named = UnityEngine.Object.FindObjectsOfType<T>().Where(x => x.gameObject.name == name && x.isActiveAndEnabled).ToArray();
        T selectable = named.FirstOrDefault(x => x.interactable && x.transform.lossyScale.x != 0 && x.transform.lossyScale.y != 0
            && x.GetComponentsInParent<CanvasGroup>().All(group => !group.enabled || group.interactable) && InView(x.transform.position));
        if (selectable == null)
        {
            output.WriteLine((named.Length == 0 ? "No such " : "Can't click ") + typeof(T).Name.ToLowerInvariant() + ": " + name);
        }
        return selectable;
    }

    // The main menu's screens are canvases in one world, each shown by moving the camera; the other scenes' UI overlays the screen.
    private static bool InView(Vector3 position)
    {
        if (SceneManager.GetActiveScene().name != "MainMenuScene")
        {
            return true;
        }
        Camera camera = Camera.main;
        Vector3 point = camera.WorldToScreenPoint(position);
        return point.x >= 0 && point.x <= camera.pixelWidth && point.y >= 0 && point.y <= camera.pixelHeight;
    }

    // An exception is logged and the frames go on, as in the player.
    private void Catch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
        Wait(FrameTime);
    }

    /// <summary>
    /// Prints the text of every active text element, the screen as a player reads it.
    /// </summary>
    public void Show()
    {
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            if (text.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text.text))
            {
                output.WriteLine(text.gameObject.name + ": " + text.text.Replace("\n", " | "));
            }
        }
        output.WriteLine("--");
    }

    private static KeyCode ParseKey(string name)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
