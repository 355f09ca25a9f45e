using UnityEngine;

/// <summary>
/// Helpers on transforms.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Back to its parent's origin with no local offset, rotation or scale; in world space, to the world's
    /// origin and axes.
    /// </summary>
    public static void Reset(this Transform transform, bool worldSpace = false)
    {
        if (worldSpace)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
        else
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        transform.localScale = Vector3.one;
    }

    public static RectTransform AsRectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }

    /// <summary>
    /// The names from the root down to this one, for example "Level/Chunk 3/Coin".
    /// </summary>
    public static string GetFullHierarchyName(this Transform transform)
    {
        return transform.parent == null ? transform.name : transform.parent.GetFullHierarchyName() + "/" + transform.name;
    }
}
