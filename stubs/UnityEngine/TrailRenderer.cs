// Part of the stand-in for the Unity engine: a trail renderer; there is no trail to clear.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
