// Part of the stand-in for the Unity engine: a 2D rigid body. Physics2D moves it by its velocity at
// each fixed step, under gravity unless it is kinematic. A force changes the velocity as one fixed
// step of it would; MovePosition moves the transform.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;

        public Vector2 position
        {
            get { return transform.position; }
            set { MovePosition(value); }
        }

        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity += force * (Time.fixedDeltaTime / mass);
            }
        }
    }
}
