using System.Globalization;
using UnityEngine;

/// <summary>
/// Helpers on strings.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// "RRGGBB" or "RRGGBBAA" in hexadecimal; without alpha the colour is opaque.
    /// </summary>
    public static Color HexToColor(this string hex)
    {
        float[] channels = { 0f, 0f, 0f, 1f };
        for (int i = 0; i * 2 < hex.Length && i < 4; i++)
        {
            channels[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
        }
        return new Color(channels[0], channels[1], channels[2], channels[3]);
    }

    /// <summary>
    /// Loads the resource that a [WeakResource] string names, on each call.
    /// </summary>
    public static T Load<T>(this string resourcePath) where T : Object
    {
        return Resources.Load<T>(resourcePath);
    }
}
