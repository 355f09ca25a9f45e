// Part of the stand-in for the Unity engine: a sprite asset; nothing is drawn with it. It holds its
// bounds in world units, a unit square unless its asset says otherwise, and the texture it was made from.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        public Texture2D texture { get; private set; }

        /// <summary>A sprite of the rect of the texture, 100 pixels a world unit as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var size = new Vector3(rect.width / 100f, rect.height / 100f, 0f);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            return new Sprite { texture = texture, bounds = new Bounds(center, size) };
        }
    }
}
