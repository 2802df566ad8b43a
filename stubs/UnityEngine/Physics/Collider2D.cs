// Stand-in for UnityEngine.Collider2D and its shapes (BoxCollider2D, CircleCollider2D, EdgeCollider2D):
// each gives Physics2D its outline in world space.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;

        protected Collider2D()
        {
            PhysicsWorld.Hook();
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The Rigidbody2D on this object or the nearest parent, or null for a static collider.
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal abstract PhysicsShape WorldShape();

        // World point of a local point: position + rotation * (lossy scale * p).
        internal Vector2 ToWorld(Vector2 p)
        {
            Vector3 s = PhysicsGeo.LossyScale(transform);
            return (Vector2)transform.position + PhysicsGeo.Rotate(transform.rotation, new Vector2(p.x * s.x, p.y * s.y));
        }

        internal PhysicsShape PointsShape(Vector2[] local, bool closed)
        {
            var pts = new Vector2[local == null ? 0 : local.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = ToWorld(local[i]);
            }
            return PhysicsShape.Poly(pts, closed);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override PhysicsShape WorldShape()
        {
            float hx = m_Size.x * 0.5f, hy = m_Size.y * 0.5f;
            return PointsShape(new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) }, true);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = PhysicsGeo.LossyScale(transform);
            float k = System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            return PhysicsShape.Circle(transform.position, m_Radius * k);
        }
    }

    // An open chain of segments (two-sided), e.g. a level's ground line.
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override PhysicsShape WorldShape()
        {
            return PointsShape(m_Points, false);
        }
    }
}
