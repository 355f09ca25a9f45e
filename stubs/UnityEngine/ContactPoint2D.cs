// Part of the stand-in for the Unity engine: a point where two colliders touch; collider is the
// other one.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }
}
