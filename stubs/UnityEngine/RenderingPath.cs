// Part of the stand-in for the Unity engine: a camera's rendering path.
namespace UnityEngine
{
    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
    }
}
