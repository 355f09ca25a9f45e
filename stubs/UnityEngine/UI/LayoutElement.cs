// Part of the stand-in for the Unity engine: a layout element's sizes (-1 is unset); lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
