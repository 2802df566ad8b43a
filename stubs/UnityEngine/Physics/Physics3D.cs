// Stand-in for UnityEngine's 3D physics: Physics.Raycast / OverlapSphere against axis-aligned collider
// boxes, Collider, BoxCollider, MeshCollider, Rigidbody (moved by its forces, no gravity or contacts),
// RaycastHit and the Collision message type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Nearest enabled collider on the masked layers that the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 o = ray.origin, d = ray.direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Engine.Components<Collider>(false))
            {
                if (c == null || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 center, ext;
                c.Box(out center, out ext);
                float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ca = { center.x, center.y, center.z }, ea = { ext.x, ext.y, ext.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3; i++)
                {
                    float lo = ca[i] - ea[i], hi = ca[i] + ea[i];
                    if (Math.Abs(da[i]) < 1e-9f)
                    {
                        miss |= oa[i] < lo || oa[i] > hi;
                        continue;
                    }
                    float t1 = (lo - oa[i]) / da[i], t2 = (hi - oa[i]) / da[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // A ray starting inside a collider does not hit it, as in Unity.
                if (!miss && enter >= 0f && enter <= exit && enter <= maxDistance && enter < best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { collider = c, point = o + d * enter };
                }
            }
            return hitInfo.collider != null;
        }

        // Enabled colliders whose box comes within the radius of the point.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Engine.Components<Collider>(false))
            {
                if (c == null || !c.enabled)
                {
                    continue;
                }
                Vector3 center, ext;
                c.Box(out center, out ext);
                Vector3 q = position - center;
                q = new Vector3(Math.Max(Math.Abs(q.x) - ext.x, 0f), Math.Max(Math.Abs(q.y) - ext.y, 0f), Math.Max(Math.Abs(q.z) - ext.z, 0f));
                if (q.magnitude <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        internal static void StepBodies(float dt)
        {
            foreach (Rigidbody rb in Engine.Components<Rigidbody>(false))
            {
                if (rb == null)
                {
                    continue;
                }
                rb.velocity += rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                if (rb.velocity != Vector3.zero)
                {
                    rb.transform.position += rb.velocity * dt;
                }
            }
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Collision
    {
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // Local box of the collider (centre and size before scaling).
        internal abstract void LocalBox(out Vector3 center, out Vector3 size);

        // World box: rotation moves the centre only, the extents stay axis-aligned.
        internal void Box(out Vector3 center, out Vector3 extents)
        {
            Vector3 c, size;
            LocalBox(out c, out size);
            Vector3 s = PhysicsGeo.LossyScale(transform);
            center = transform.position + Physics.Rotate(transform.rotation, Vector3.Scale(c, s));
            extents = Vector3.Scale(size, s) * 0.5f;
            extents = new Vector3(Math.Abs(extents.x), Math.Abs(extents.y), Math.Abs(extents.z));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = m_Center;
            s = m_Size;
        }
    }

    // No mesh is kept: the collider counts as a unit box on its transform.
    public class MeshCollider : Collider
    {
        [SerializeField] private bool m_Convex;

        public bool convex
        {
            get { return m_Convex; }
            set { m_Convex = value; }
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = Vector3.zero;
            s = Vector3.one;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;

        internal Vector3 velocity;
        internal Vector3 force;

        public Rigidbody()
        {
            PhysicsWorld.Hook();
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value > 1e-4f ? value : 1e-4f; }
        }

        // The force is given in the body's local axes and acts over the next fixed step.
        public void AddRelativeForce(Vector3 f)
        {
            force += Physics.Rotate(transform.rotation, f);
        }

        // The force is given in world axes and acts over the next fixed step.
        public void AddForce(Vector3 f)
        {
            force += f;
        }
    }
}
