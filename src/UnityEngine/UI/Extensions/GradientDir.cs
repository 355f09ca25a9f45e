/*
 * Directions a gradient can run: vertical, horizontal, or either diagonal.
 */
namespace UnityEngine.UI.Extensions {
    public enum GradientDir {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }
}
