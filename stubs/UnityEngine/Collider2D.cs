// Part of the stand-in for the Unity engine: a 2D collider. It holds its values; nothing is simulated.
// Its bounds are a point at its offset; shaped colliders give their box.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }
}
