// Part of the stand-in for the Unity engine: a sprite renderer; it holds its sprite and draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
}
