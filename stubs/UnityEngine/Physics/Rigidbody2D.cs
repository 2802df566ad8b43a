// Stand-in for UnityEngine.Rigidbody2D (2D physics body): keeps mass, velocities and the forces
// added since the last fixed step; Physics2D's world moves it and its transform.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private Vector2 m_CenterOfMass;

        internal Vector2 linearVelocity;
        internal float angularVelocityDeg;
        internal Vector2 force;
        internal float torque;
        internal Vector2 impulse;
        internal bool moved;
        internal Vector2 moveTarget;

        public Rigidbody2D()
        {
            PhysicsWorld.Hook();
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value > 1e-4f ? value : 1e-4f; }
        }

        // Local offset from the transform position, as in Unity.
        public Vector2 centerOfMass
        {
            get { return m_CenterOfMass; }
            set { m_CenterOfMass = value; }
        }

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        // Degrees per second, counter-clockwise positive.
        public float angularVelocity
        {
            get { return angularVelocityDeg; }
            set { angularVelocityDeg = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Moves the body to the point on the next fixed step, with the velocity that takes it there.
        public void MovePosition(Vector2 target)
        {
            moved = true;
            moveTarget = target;
        }

        public void AddForce(Vector2 f)
        {
            force += f;
        }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                impulse += f;
            }
            else
            {
                force += f;
            }
        }

        // The force is given in the body's local axes.
        public void AddRelativeForce(Vector2 f)
        {
            force += PhysicsGeo.Rotate(transform.rotation, f);
        }

        public void AddTorque(float t)
        {
            torque += t;
        }
    }
}
