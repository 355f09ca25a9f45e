// Part of the stand-in for the Unity engine: a component that fits a RectTransform to its content; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
