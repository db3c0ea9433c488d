// A plain stand-in for the engine's API, written from what the scripts call: 2D bodies and circle
// colliders. The host steps them (Host.Step).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1, inertia = 1, drag, angularDrag = 0.05f;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        public void AddForceAtPosition(Vector2 f, Vector2 point)
        {
            force += f;
            Vector2 r = point - (Vector2)transform.position;
            torque += r.x * f.y - r.y * f.x;
        }

        internal void Step(float dt)
        {
            velocity += force / mass * dt;
            angularVelocity += torque / inertia * dt;
            velocity /= 1 + drag * dt;
            angularVelocity /= 1 + angularDrag * dt;
            transform.position += (Vector3)(velocity * dt);
            transform.angle += angularVelocity * dt;
            force = new Vector2(0, 0);
            torque = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }
}
