// Part of the stand-in for the Unity engine: a texture a camera draws into; nothing is drawn.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
