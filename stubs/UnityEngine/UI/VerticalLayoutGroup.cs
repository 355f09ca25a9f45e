// Part of the stand-in for the Unity engine: a layout group placing its children in a column; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
