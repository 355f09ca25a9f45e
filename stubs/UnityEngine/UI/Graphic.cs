// Part of the stand-in for the Unity engine: the base of the UI's visible elements; holds its colour,
// draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
