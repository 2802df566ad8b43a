// Part of the physics stand-in: plain 2D geometry (rotations, collider outlines, contact points and
// overlap tests) shared by Physics2D and the stepping world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsGeo
    {
        internal const float Deg2Rad = (float)(Math.PI / 180.0);

        // Rotates (v.x, v.y, 0) by the quaternion and keeps x and y.
        internal static Vector2 Rotate(Quaternion q, Vector2 v)
        {
            float tx = -2f * q.z * v.y, ty = 2f * q.z * v.x, tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector2(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz);
        }

        // The rotation turned further by an angle (radians) about the world z axis.
        internal static Quaternion TurnZ(Quaternion b, float rad)
        {
            float s = (float)Math.Sin(rad * 0.5f), c = (float)Math.Cos(rad * 0.5f);
            return new Quaternion(c * b.x - s * b.y, c * b.y + s * b.x, c * b.z + s * b.w, c * b.w - s * b.z);
        }

        internal static Vector2 Turn(Vector2 v, float rad)
        {
            float s = (float)Math.Sin(rad), c = (float)Math.Cos(rad);
            return new Vector2(c * v.x - s * v.y, s * v.x + c * v.y);
        }

        internal static Vector3 LossyScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (; t != null; t = t.parent)
            {
                s = Vector3.Scale(s, t.localScale);
            }
            return s;
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        // Velocity of a point at offset r on a body turning at w radians per second.
        internal static Vector2 Cross(float w, Vector2 r)
        {
            return new Vector2(-w * r.y, w * r.x);
        }

        internal static Vector2 Dir(Vector2 v)
        {
            float m = v.magnitude;
            return m > 1e-6f ? v / m : new Vector2(0f, 1f);
        }

        internal static Vector2 Closest(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float l2 = e.sqrMagnitude;
            float t = l2 < 1e-12f ? 0f : Math.Clamp(Vector2.Dot(p - a, e) / l2, 0f, 1f);
            return a + e * t;
        }

        static bool Crosses(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 < 0f && d3 * d4 < 0f;
        }

        internal static bool TouchesCircle(PhysicsShape s, Vector2 c, float r)
        {
            if (s.circle)
            {
                return (s.center - c).magnitude < s.radius + r;
            }
            Vector2 q;
            return s.Inside(c) || s.Nearest(c, out q) < r;
        }

        internal static bool Overlap(PhysicsShape a, PhysicsShape b)
        {
            if (a.circle)
            {
                return TouchesCircle(b, a.center, a.radius);
            }
            if (b.circle)
            {
                return TouchesCircle(a, b.center, b.radius);
            }
            foreach (Vector2 v in a.pts)
            {
                if (b.Inside(v))
                {
                    return true;
                }
            }
            foreach (Vector2 v in b.pts)
            {
                if (a.Inside(v))
                {
                    return true;
                }
            }
            for (int i = 0; i < a.Segments; i++)
            {
                for (int j = 0; j < b.Segments; j++)
                {
                    if (Crosses(a.A(i), a.B(i), b.A(j), b.B(j)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Contacts of a moving shape d against a fixed shape s: normals point from s towards d, depth is
        // the overlap (negative: a gap smaller than the margin m).
        internal static void Collide(PhysicsShape d, PhysicsShape s, float m, List<PhysicsHit> hits)
        {
            Vector2 q;
            if (d.circle)
            {
                if (s.circle)
                {
                    Vector2 diff = d.center - s.center;
                    float dist = diff.magnitude;
                    if (dist < d.radius + s.radius + m)
                    {
                        Vector2 n = Dir(diff);
                        hits.Add(new PhysicsHit(s.center + n * s.radius, n, d.radius + s.radius - dist));
                    }
                }
                else if (s.Inside(d.center))
                {
                    float dist = s.Nearest(d.center, out q);
                    hits.Add(new PhysicsHit(q, Dir(q - d.center), d.radius + dist));
                }
                else
                {
                    for (int i = 0; i < s.Segments; i++)
                    {
                        q = Closest(d.center, s.A(i), s.B(i));
                        float dist = (d.center - q).magnitude;
                        if (dist < d.radius + m)
                        {
                            hits.Add(new PhysicsHit(q, Dir(d.center - q), d.radius - dist));
                        }
                    }
                }
                return;
            }
            if (s.circle)
            {
                if (d.Inside(s.center))
                {
                    hits.Add(new PhysicsHit(s.center, Dir(d.center - s.center), s.radius));
                    return;
                }
                for (int i = 0; i < d.Segments; i++)
                {
                    q = Closest(s.center, d.A(i), d.B(i));
                    float dist = (q - s.center).magnitude;
                    if (dist < s.radius + m)
                    {
                        hits.Add(new PhysicsHit(q, Dir(q - s.center), s.radius - dist));
                    }
                }
                return;
            }
            foreach (Vector2 v in d.pts)
            {
                if (s.closed)
                {
                    float dist = s.Nearest(v, out q);
                    if (s.Inside(v))
                    {
                        hits.Add(new PhysicsHit(v, Dir(q - v), dist));
                    }
                    else if (dist < m)
                    {
                        hits.Add(new PhysicsHit(v, Dir(v - q), -dist));
                    }
                    continue;
                }
                // Open chains are two-sided: the side of d's centre is "outside".
                for (int i = 0; i < s.Segments; i++)
                {
                    Vector2 a = s.A(i), e = s.B(i) - a;
                    float l2 = e.sqrMagnitude;
                    float t = l2 < 1e-12f ? -1f : Vector2.Dot(v - a, e) / l2;
                    if (t <= 0f || t >= 1f)
                    {
                        continue;
                    }
                    Vector2 n = Dir(new Vector2(-e.y, e.x));
                    float sc = Vector2.Dot(d.center - a, n);
                    if (sc < 0f)
                    {
                        n = -n;
                        sc = -sc;
                    }
                    float sv = Vector2.Dot(v - a, n);
                    if (sv < m && sv > -sc)
                    {
                        hits.Add(new PhysicsHit(v, n, -sv));
                    }
                }
            }
            foreach (Vector2 v in s.pts)
            {
                if (d.Inside(v))
                {
                    float dist = d.Nearest(v, out q);
                    hits.Add(new PhysicsHit(v, Dir(v - q), dist));
                }
            }
        }
    }

    internal struct PhysicsHit
    {
        internal Vector2 point, normal;
        internal float depth;

        internal PhysicsHit(Vector2 point, Vector2 normal, float depth)
        {
            this.point = point;
            this.normal = normal;
            this.depth = depth;
        }
    }

    // A collider's outline in world space: a circle, a closed polygon or an open chain.
    internal sealed class PhysicsShape
    {
        internal bool circle, closed;
        internal Vector2 center;
        internal float radius;
        internal Vector2[] pts = new Vector2[0];
        internal Vector2 min, max;

        internal static PhysicsShape Circle(Vector2 c, float r)
        {
            var s = new PhysicsShape { circle = true, center = c, radius = Math.Abs(r) };
            s.min = c - new Vector2(s.radius, s.radius);
            s.max = c + new Vector2(s.radius, s.radius);
            return s;
        }

        internal static PhysicsShape Poly(Vector2[] p, bool closed)
        {
            var s = new PhysicsShape { pts = p, closed = closed && p.Length > 2 };
            if (p.Length == 0)
            {
                return s;
            }
            s.min = s.max = p[0];
            Vector2 sum = Vector2.zero;
            foreach (Vector2 v in p)
            {
                sum += v;
                s.min = new Vector2(Math.Min(s.min.x, v.x), Math.Min(s.min.y, v.y));
                s.max = new Vector2(Math.Max(s.max.x, v.x), Math.Max(s.max.y, v.y));
            }
            s.center = sum / p.Length;
            return s;
        }

        internal int Segments
        {
            get { return circle ? 0 : closed ? pts.Length : Math.Max(pts.Length - 1, 0); }
        }

        internal Vector2 A(int i)
        {
            return pts[i];
        }

        internal Vector2 B(int i)
        {
            return pts[(i + 1) % pts.Length];
        }

        internal bool Near(PhysicsShape o, float m)
        {
            return min.x - m <= o.max.x && o.min.x - m <= max.x && min.y - m <= o.max.y && o.min.y - m <= max.y;
        }

        internal bool Inside(Vector2 p)
        {
            if (circle)
            {
                return (p - center).sqrMagnitude < radius * radius;
            }
            if (!closed)
            {
                return false;
            }
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
            {
                if ((pts[i].y > p.y) != (pts[j].y > p.y)
                    && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        // Nearest point of the outline and its distance.
        internal float Nearest(Vector2 p, out Vector2 q)
        {
            if (circle)
            {
                q = center + PhysicsGeo.Dir(p - center) * radius;
                return (q - p).magnitude;
            }
            q = pts.Length > 0 ? pts[0] : p;
            float best = (q - p).magnitude;
            for (int i = 0; i < Segments; i++)
            {
                Vector2 c = PhysicsGeo.Closest(p, A(i), B(i));
                float d = (c - p).magnitude;
                if (d < best)
                {
                    best = d;
                    q = c;
                }
            }
            return best;
        }
    }
}
