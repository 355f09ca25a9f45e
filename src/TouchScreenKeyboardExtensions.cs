using UnityEngine;

/// <summary>
/// Helpers on the on-screen keyboard.
/// </summary>
public static class TouchScreenKeyboardExtensions
{
    /// <summary>
    /// The share of the screen's height that the keyboard covers: from 0 when it is hidden to 1.
    /// </summary>
    public static float HeightPercentage()
    {
        return TouchScreenKeyboard.visible ? TouchScreenKeyboard.area.height / Screen.height : 0f;
    }
}
