// Part of the stand-in for the Unity engine: a sprite asset; nothing is drawn with it. It holds its
// bounds in world units, a unit square unless its asset says otherwise.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }
}
