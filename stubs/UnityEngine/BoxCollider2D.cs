// Part of the stand-in for the Unity engine: a box collider; its bounds enclose the box as the
// transform places, turns and scales it.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue;
                Vector3 max = Vector3.one * float.MinValue;
                for (int corner = 0; corner < 4; corner++)
                {
                    var local = new Vector2(offset.x + size.x * ((corner & 1) - 0.5f), offset.y + size.y * ((corner >> 1) - 0.5f));
                    Vector3 world = transform.TransformPoint(local);
                    min = new Vector3(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y), Mathf.Min(min.z, world.z));
                    max = new Vector3(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y), Mathf.Max(max.z, world.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
