using UnityEngine;

/// <summary>
/// Helpers on vectors.
/// </summary>
public static class Vector3Extensions
{
    /// <summary>
    /// The vector with no height: y set to 0.
    /// </summary>
    public static Vector3 FlattenY(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }
}
