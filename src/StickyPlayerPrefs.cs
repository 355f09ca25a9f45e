using UnityEngine;

/// <summary>
/// Typed values over PlayerPrefs: a bool is kept as the int 1 or 0.
/// </summary>
public static class StickyPlayerPrefs
{
    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void Set(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
