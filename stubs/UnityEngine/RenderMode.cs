// Part of the stand-in for the Unity engine: where a Canvas is drawn (nothing is drawn here).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
}
