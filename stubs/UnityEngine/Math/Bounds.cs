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

        public override string ToString()
        {
            return "Origin: " + origin + ", Dir: " + m_Direction;
        }
    }
}
