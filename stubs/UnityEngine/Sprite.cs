// Part of the stand-in for the Unity engine: a sprite, the picture an Image or a renderer shows; holds
// nothing, as nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
