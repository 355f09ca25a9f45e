// Part of the stand-in for the Unity engine: a scroll view; holds its content and scroll position,
// scrolls nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        /// <summary>0 at the bottom, 1 at the top.</summary>
        public float verticalNormalizedPosition { get; set; }
    }
}
