// Part of the stand-in for the Unity engine: the root of a UI; holds its settings, draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool pixelPerfect { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
