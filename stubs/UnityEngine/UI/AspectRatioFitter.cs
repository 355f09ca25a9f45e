// Part of the stand-in for the Unity engine: a component that keeps a RectTransform's aspect ratio; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
    }
}
