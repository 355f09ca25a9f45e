// Part of the stand-in for the Unity engine: the base of textures; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
