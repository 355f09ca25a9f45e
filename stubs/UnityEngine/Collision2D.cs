// Part of the stand-in for the Unity engine: what a script's OnCollision...2D message is given; the
// collider is the other one, and its gameObject that of the other's body (or of the collider without one), as in Unity.
namespace UnityEngine
{
    public class Collision2D
    {
        public Collider2D collider { get; private set; }
        public Collider2D otherCollider { get; private set; }
        public Vector2 relativeVelocity { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }

        public GameObject gameObject
        {
            get { return collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject; }
        }

        internal Collision2D(Collider2D self, Collider2D other, Vector2 relativeVelocity)
        {
            collider = other;
            otherCollider = self;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint2D { collider = other, otherCollider = self } };
        }
    }
}
