using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on GameObjects.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Its direct children, in order.
    /// </summary>
    public static List<GameObject> GetChildren(this GameObject gameObject)
    {
        var children = new List<GameObject>();
        foreach (Transform child in gameObject.transform)
        {
            children.Add(child.gameObject);
        }
        return children;
    }

    /// <summary>
    /// Puts it and everything under it on the layer.
    /// </summary>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }
}
