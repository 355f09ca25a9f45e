using System;

/// <summary>
/// Helpers on arrays.
/// </summary>
public static class ArrayExtensions
{
    public static bool Contains<T>(this T[] array, T item)
    {
        return Array.IndexOf(array, item) >= 0;
    }
}
