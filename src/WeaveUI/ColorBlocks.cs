/*
 * Shared static styling for hyperlink-like text: a bold font style and a ColorBlock with the
 * colors for each selectable state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI
{
    public static class ColorBlocks
    {
        public static FontStyle HyperLinkFontStyle = FontStyle.Bold;
        /// <summary>
        /// Static field, initialised once. It holds a struct, so readers get a copy, but assigning
        /// a new value to the field changes what later readers see.
        /// </summary>
        public static ColorBlock HyperLink = new ColorBlock
        {
            normalColor = StringExtensions.HexToColor("A9A9A9FF"),
            highlightedColor = Color.green,
            pressedColor = Color.blue,
            disabledColor = new Color(255, 0, 0, 0.75f),
            colorMultiplier = 1.0f
        };
    }
}
