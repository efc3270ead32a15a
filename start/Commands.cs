using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed input, a stand-in for keyboard, mouse and the buttons set in the editor:
/// wait S | key K | hold K S | down K | up K | mouse X Y | click B | button Name |
/// press [ObjectName/]Type.Method [arg] | show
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
            case "press": Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); break;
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
    /// Clicks the active, interactable button on the object of that name.
    /// </summary>
    private void Button(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.gameObject.name == name && x.isActiveAndEnabled && x.interactable);
        if (button == null)
        {
            output.WriteLine("No button to click: " + name);
            return;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
        Wait(FrameTime);
    }

    /// <summary>
    /// Calls a public method of the active component of that type, as a button or slider event does;
    /// "ObjectName/Type.Method" picks the component on the object of that name. An exception is
    /// logged and the frames go on, as in the player.
    /// </summary>
    public void Press(string target, string argument)
    {
        int slash = target.IndexOf('/'), dot = target.LastIndexOf('.');
        string objectName = slash < 0 ? null : target.Substring(0, slash);
        string typeName = target.Substring(slash + 1, dot - slash - 1);
        Type type = typeof(GameManager).Assembly.GetType(typeName) ?? typeof(Host).Assembly.GetType(typeName);
        Component component = type == null ? null : UnityEngine.Object.FindObjectsOfType<Component>()
            .FirstOrDefault(x => type.IsInstanceOfType(x) && (objectName == null || x.gameObject.name == objectName)
                && (!(x is Behaviour behaviour) || behaviour.isActiveAndEnabled));
        MethodInfo method = component?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null)
        {
            output.WriteLine("Nothing to press: " + target);
            return;
        }

        try
        {
            method.Invoke(component, method.GetParameters().Select(x => Convert(argument, x.ParameterType)).ToArray());
        }
        catch (TargetInvocationException exception)
        {
            Debug.LogException(exception.InnerException);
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

    private static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type == typeof(string)) return value;
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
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
