using UnityEngine;

/// <summary>
/// Helpers on 2D colliders.
/// </summary>
public static class ColliderExtensions
{
    /// <summary>
    /// The centre of its bounds, in world space.
    /// </summary>
    public static Vector3 GetWorldCenter(this Collider2D collider)
    {
        return collider.bounds.center;
    }
}
