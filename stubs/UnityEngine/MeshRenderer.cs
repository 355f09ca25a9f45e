// Part of the stand-in for the Unity engine: a mesh renderer; it draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
