// Part of the stand-in for the Unity engine: a layout group placing its children in a row; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }
}
