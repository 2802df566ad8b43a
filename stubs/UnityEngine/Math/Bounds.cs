// Stand-in for UnityEngine.Bounds (axis-aligned box as centre and half size) and UnityEngine.Ray.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        [JsonIgnore]
        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        [JsonIgnore] public Vector3 min { get { return center - extents; } }
        [JsonIgnore] public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        // Slab test; distance along the ray to the entry point (0 when the origin is inside).
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                double oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                double di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                double li = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
                double hiI = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < li || oi > hiI)
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (li - oi) / di, t2 = (hiI - oi) / di;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (tMax < tMin || tMax < 0)
            {
                return false;
            }
            distance = (float)Math.Max(tMin, 0);
            return true;
        }

        public override string ToString()
        {
            return "Center: " + center + ", Extents: " + extents;
        }
    }

    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + m_Direction * distance;
        }

        public override string ToString()
        {
            return "Origin: " + origin + ", Dir: " + m_Direction;
        }
    }
}
