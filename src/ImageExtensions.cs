using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers on UI images.
/// </summary>
public static class ImageExtensions
{
    /// <summary>
    /// Changes only its colour's alpha.
    /// </summary>
    public static void SetAlpha(this Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
