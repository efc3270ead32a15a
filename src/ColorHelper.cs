using UnityEngine;

/// <summary>
/// Colour to the hex code that rich text tags take after '#', as RRGGBBAA.
/// </summary>
public static class ColorHelper
{
    public static string GetHexCode(Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
    }

    private static int ToByte(float value)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
