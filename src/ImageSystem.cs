/*
 * Helpers that set or animate only the alpha channel of an Image, a SpriteRenderer, a TextMeshPro
 * text or a plain color. The tweened overloads pass the current alpha and the goal to
 * TweenController.DOFloat. For each value it reports, they rebuild the color from the object's
 * present color, so RGB changes made during the fade are kept.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ImageSystem : MonoBehaviour
{
    public static void Alphalizer(Image image, float alpha)
    {
        // Color is a struct, so the edited copy must be assigned back to the image.
        Color c = image.color;
        c.a = alpha;
        image.color = c;
    }
    public static void Alphalizer(SpriteRenderer spriteRenderer, float alpha)
    {
        Color c = spriteRenderer.color;
        c.a = alpha;
        spriteRenderer.color = c;
    }
    public static Color Alphalizer(Color c, float alpha)
    {
        c.a = alpha;
        return c;
    }

    /// <summary>
    /// Starts from white, so 0.5 gives (1, 1, 1, 0.5).
    /// </summary>
    public static Color Alphalizer(float alpha)
    {
        var color = Color.white;
        color.a = alpha;
        return color;
    }

    public static void Alphalizer(TextMeshProUGUI text, float goal, TweenDuration tweenDuration,bool snap = false, TweenCallback tweenCallback = null)
    {
        // snap sets the goal alpha at once and returns without invoking tweenCallback.
        if (snap)
        {
            text.color = Alphalizer(text.color, goal);
            return;
        }

        // Unlike the Image and sprite overloads, this one always passes true in the slot where
        // they pass IgnoreTimeScale.
        TweenController.DOFloat(text.color.a, goal, tweenDuration, (alphaValue) =>
        {
            text.color = Alphalizer(text.color, alphaValue);
        }, true, tweenCallback);
    }

    public static void Alphalizer(Image image, float goal, TweenDuration tweenDuration, bool IgnoreTimeScale = false, TweenCallback tweenCallback = null)
    {
        TweenController.DOFloat(image.color.a, goal, tweenDuration, (alphaValue) =>
        {
            image.color = Alphalizer(image.color, alphaValue);
        }, IgnoreTimeScale, tweenCallback);
    }

    public static void Alphalizer(SpriteRenderer spriteRenderer, float goal, TweenDuration tweenDuration, bool IgnoreTimeScale = false, TweenCallback tweenCallback = null)
    {
        TweenController.DOFloat(spriteRenderer.color.a, goal, tweenDuration, (alphaValue) =>
        {
            spriteRenderer.color = Alphalizer(spriteRenderer.color, alphaValue);
        }, IgnoreTimeScale, tweenCallback);
    }
}
