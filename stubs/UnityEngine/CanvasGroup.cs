// Part of the stand-in for the Unity engine: a group of UI elements sharing an alpha and whether they
// are interactable (a Selectable below a group that is not is not interactable).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
