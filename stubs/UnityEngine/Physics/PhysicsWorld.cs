// Part of the physics stand-in: the plain world stepped on Engine.FixedStepped. Bodies linked by joints
// move as one compound body; wheels on wheel joints spin on their own and are driven by the joint motor;
// moving shapes are held up by static colliders (contact impulses with friction); trigger, collision and
// joint-break messages are sent afterwards. Moving bodies do not collide with each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const float Slop = 0.005f;
        const float Touch = 0.01f;
        const float Friction = 1f;
        const float AngularDrag = 0.05f;
        const int Iterations = 10;

        sealed class Body
        {
            internal Rigidbody2D rb;
            internal float m, inertia, wheelInertia, spin;
            internal bool wheel;
            internal Vector2 p, ext;
            internal int depth;
            internal Vector3 newPos;
            internal Quaternion newRot;
            internal Group g;
        }

        sealed class Col
        {
            internal Collider2D c;
            internal PhysicsShape s;
            internal Body b;
        }

        sealed class Contact
        {
            internal Body b;
            internal Col dyn, stat;
            internal PhysicsHit h;
            internal Vector2 t, vRel;
            internal float accN, accT;
        }

        sealed class Group
        {
            internal readonly List<Body> bodies = new List<Body>();
            internal readonly List<Col> cols = new List<Col>();
            internal readonly List<(Joint2D j, Body a, Body b)> links = new List<(Joint2D, Body, Body)>();
            internal float M, I, W;
            internal Vector2 c0, V;
        }

        sealed class Pair
        {
            internal Collider2D a, b;
            internal Collision2D toA, toB;
        }

        static Dictionary<(int, int), Pair> touching = new Dictionary<(int, int), Pair>();
        static Dictionary<(int, int), Pair> triggers = new Dictionary<(int, int), Pair>();

        internal static void Hook()
        {
            Engine.FixedStepped -= Step;
            Engine.FixedStepped += Step;
            Engine.Resetting -= Clear;
            Engine.Resetting += Clear;
        }

        static void Clear()
        {
            touching.Clear();
            triggers.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
        }

        static void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            Physics.StepBodies(dt);
            var bodies = new Dictionary<Rigidbody2D, Body>();
            foreach (Rigidbody2D rb in Engine.Components<Rigidbody2D>(false))
            {
                if (rb != null && !bodies.ContainsKey(rb))
                {
                    var b = new Body { rb = rb, m = rb.mass, p = (Vector2)rb.transform.position + PhysicsGeo.Rotate(rb.transform.rotation, rb.centerOfMass) };
                    for (Transform t = rb.transform.parent; t != null; t = t.parent)
                    {
                        b.depth++;
                    }
                    bodies.Add(rb, b);
                }
            }
            var cols = Colliders(bodies);
            var groups = Build(bodies, cols);
            var outbox = new List<(Component to, string msg, object arg)>();
            var current = new Dictionary<(int, int), Pair>();
            var breaking = new List<Joint2D>();
            foreach (Group g in groups)
            {
                Simulate(g, cols, dt, current, breaking);
            }

            // Parents are placed before their children, so a child's world pose is final.
            var order = new List<Body>(bodies.Values);
            order.Sort((x, y) => x.depth.CompareTo(y.depth));
            foreach (Body b in order)
            {
                b.rb.transform.position = b.newPos;
                b.rb.transform.rotation = b.newRot;
            }

            foreach (var kv in current)
            {
                Pair old;
                string msg = touching.TryGetValue(kv.Key, out old) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Post(outbox, kv.Value.a, msg, kv.Value.toA);
                Post(outbox, kv.Value.b, msg, kv.Value.toB);
            }
            foreach (var kv in touching)
            {
                if (!current.ContainsKey(kv.Key) && kv.Value.a != null && kv.Value.b != null)
                {
                    Post(outbox, kv.Value.a, "OnCollisionExit2D", kv.Value.toA);
                    Post(outbox, kv.Value.b, "OnCollisionExit2D", kv.Value.toB);
                }
            }
            touching = current;
            Triggers(bodies, outbox);

            foreach (Joint2D j in breaking)
            {
                outbox.Add((j, "OnJointBreak2D", j));
            }
            foreach (var (to, msg, arg) in outbox)
            {
                if (to != null && to.gameObject.activeInHierarchy)
                {
                    to.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (Joint2D j in breaking)
            {
                if (j != null)
                {
                    Object.Destroy(j);
                }
            }
        }

        static List<Col> Colliders(Dictionary<Rigidbody2D, Body> bodies)
        {
            var cols = new List<Col>();
            foreach (Collider2D c in Engine.Components<Collider2D>(false))
            {
                if (c == null || !c.enabled)
                {
                    continue;
                }
                Rigidbody2D rb = c.attachedRigidbody;
                Body b = null;
                if (rb != null)
                {
                    bodies.TryGetValue(rb, out b);
                }
                cols.Add(new Col { c = c, s = c.WorldShape(), b = b });
            }
            return cols;
        }

        // Joins bodies linked by live joints into groups and reads each group's motion.
        static List<Group> Build(Dictionary<Rigidbody2D, Body> bodies, List<Col> cols)
        {
            var root = new Dictionary<Body, Body>();
            Func<Body, Body> find = null;
            find = x => root.TryGetValue(x, out Body r) && r != x ? (root[x] = find(r)) : x;
            var links = new List<(Joint2D, Body, Body)>();
            foreach (Joint2D j in Engine.Components<Joint2D>(false))
            {
                Body a, b;
                Rigidbody2D own = j == null ? null : j.GetComponent<Rigidbody2D>();
                if (j == null || !j.enabled || j.broken || own == null || j.connectedBody == null
                    || !bodies.TryGetValue(own, out a) || !bodies.TryGetValue(j.connectedBody, out b) || a == b)
                {
                    continue;
                }
                links.Add((j, a, b));
                root[find(a)] = find(b);
                Rigidbody2D wheel, axle;
                if (j is WheelJoint2D wj && wj.Sides(out wheel, out axle))
                {
                    bodies[wheel].wheel = true;
                }
            }
            var groups = new Dictionary<Body, Group>();
            foreach (Body b in bodies.Values)
            {
                Body r = find(b);
                if (!groups.TryGetValue(r, out b.g))
                {
                    groups[r] = b.g = new Group();
                }
                b.g.bodies.Add(b);
            }
            foreach (var l in links)
            {
                l.Item2.g.links.Add(l);
            }
            foreach (Col c in cols)
            {
                if (c.b != null)
                {
                    c.b.g.cols.Add(c);
                }
            }
            foreach (Group g in groups.Values)
            {
                Read(g);
            }
            return new List<Group>(groups.Values);
        }

        static void Read(Group g)
        {
            float mw = 0f;
            bool any = false;
            foreach (Body b in g.bodies)
            {
                g.M += b.m;
                g.c0 += b.p * b.m;
                g.V += b.rb.linearVelocity * b.m;
                any |= !b.wheel;
            }
            g.c0 /= g.M;
            g.V /= g.M;
            foreach (Body b in g.bodies)
            {
                if (b.wheel && any)
                {
                    continue;
                }
                g.W += b.rb.angularVelocityDeg * PhysicsGeo.Deg2Rad * b.m;
                mw += b.m;
            }
            g.W /= mw;
            foreach (Body b in g.bodies)
            {
                b.wheel &= any;
                PhysicsShape s = null;
                foreach (Col c in g.cols)
                {
                    if (c.b == b && !c.c.isTrigger)
                    {
                        s = c.s;
                        break;
                    }
                }
                float k = s == null ? 0.1f : s.circle ? 0.5f * s.radius * s.radius : ((s.max - s.min).sqrMagnitude / 12f);
                b.inertia = Math.Max(b.m * k, 1e-4f);
                if (b.wheel)
                {
                    b.wheelInertia = b.inertia;
                    b.spin = b.rb.angularVelocityDeg * PhysicsGeo.Deg2Rad - g.W;
                }
                g.I += (b.wheel ? 0f : b.inertia) + b.m * (b.p - g.c0).sqrMagnitude;
            }
            g.I = Math.Max(g.I, 1e-4f);
        }

        static void Simulate(Group g, List<Col> cols, float dt, Dictionary<(int, int), Pair> current, List<Joint2D> breaking)
        {
            float drag = 1f / (1f + dt * AngularDrag);
            bool moved = false;
            g.V += Physics2D.gravity * dt;
            foreach (Body b in g.bodies)
            {
                Rigidbody2D rb = b.rb;
                Vector2 r = b.p - g.c0;
                b.ext = rb.force * dt + rb.impulse;
                g.V += (rb.force * dt + rb.impulse) / g.M;
                g.W += (PhysicsGeo.Cross(r, rb.force) * dt + PhysicsGeo.Cross(r, rb.impulse)) / g.I;
                if (b.wheel)
                {
                    b.spin = (b.spin + rb.torque / b.wheelInertia * dt) * drag;
                }
                else
                {
                    g.W += rb.torque / g.I * dt;
                }
                if (rb.moved && !moved)
                {
                    moved = true;
                    g.V = (rb.moveTarget - (Vector2)rb.transform.position) / dt;
                    g.W = 0f;
                }
                rb.force = rb.impulse = Vector2.zero;
                rb.torque = 0f;
                rb.moved = false;
            }
            g.W *= drag;

            // Motors turn their wheel towards motorSpeed with at most maxMotorTorque; the body feels the reaction.
            // They are solved with the contacts below, so a driven wheel that grips the ground rolls the body along.
            var motors = new List<(WheelJoint2D j, Body w, float[] acc)>();
            foreach (var (j, a, bb) in g.links)
            {
                Rigidbody2D wr, ar;
                if (j is WheelJoint2D wj && wj.useMotor && wj.Sides(out wr, out ar))
                {
                    Body w = wr == a.rb ? a : bb;
                    if (w.wheel)
                    {
                        motors.Add((wj, w, new float[1]));
                    }
                }
            }

            // Contacts with static colliders at the start pose, with a margin covering this step's travel.
            float reach = 0f;
            foreach (Col col in g.cols)
            {
                reach = Math.Max(reach, Math.Max((col.s.min - g.c0).magnitude, (col.s.max - g.c0).magnitude));
            }
            float margin = Touch + (g.V.magnitude + Math.Abs(g.W) * reach) * dt;
            var contacts = new List<Contact>();
            var hits = new List<PhysicsHit>();
            foreach (Col d in g.cols)
            {
                if (d.c.isTrigger)
                {
                    continue;
                }
                foreach (Col s in cols)
                {
                    if (s.b != null || s.c.isTrigger || !d.s.Near(s.s, margin))
                    {
                        continue;
                    }
                    hits.Clear();
                    PhysicsGeo.Collide(d.s, s.s, margin, hits);
                    foreach (PhysicsHit h in hits)
                    {
                        var ct = new Contact { b = d.b, dyn = d, stat = s, h = h, t = new Vector2(h.normal.y, -h.normal.x) };
                        ct.vRel = PointVelocity(g, ct);
                        contacts.Add(ct);
                    }
                }
            }

            // Sequential impulses: no approach past the surface within this step, friction up to Friction * normal.
            for (int it = 0; it < Iterations; it++)
            {
                foreach (var (wj, w, acc) in motors)
                {
                    float lim = wj.motor.maxMotorTorque * dt;
                    float total = Math.Clamp(acc[0] + (wj.motor.motorSpeed * PhysicsGeo.Deg2Rad - w.spin) * w.wheelInertia, -lim, lim);
                    float delta = (total - acc[0]) / w.wheelInertia;
                    acc[0] = total;
                    w.spin += delta;
                    g.W -= w.wheelInertia * delta / g.I;
                }
                foreach (Contact ct in contacts)
                {
                    Vector2 n = ct.h.normal;
                    float target = ct.h.depth < 0f ? ct.h.depth / dt : 0f;
                    float vn = Vector2.Dot(PointVelocity(g, ct), n);
                    float acc = Math.Max(ct.accN + (target - vn) / Mass(g, ct, n), 0f);
                    Apply(g, ct, n * (acc - ct.accN));
                    ct.accN = acc;
                    float vt = Vector2.Dot(PointVelocity(g, ct), ct.t);
                    float lim = Friction * ct.accN;
                    acc = Math.Clamp(ct.accT - vt / Mass(g, ct, ct.t), -lim, lim);
                    Apply(g, ct, ct.t * (acc - ct.accT));
                    ct.accT = acc;
                }
            }

            // Move, then push out of what is still overlapping.
            float turn = g.W * dt;
            Vector2 shift = g.V * dt;
            for (int pass = 0; pass < 4; pass++)
            {
                Contact worst = null;
                float deepest = Slop;
                foreach (Contact ct in contacts)
                {
                    Vector2 r = ct.h.point - g.c0;
                    float left = ct.h.depth - Vector2.Dot(shift + PhysicsGeo.Turn(r, turn) - r, ct.h.normal);
                    if (left > deepest)
                    {
                        deepest = left;
                        worst = ct;
                    }
                }
                if (worst == null)
                {
                    break;
                }
                shift += worst.h.normal * (deepest - Slop);
            }
            Vector2 c = g.c0 + shift;
            foreach (Body b in g.bodies)
            {
                Rigidbody2D rb = b.rb;
                Vector2 p = c + PhysicsGeo.Turn(b.p - g.c0, turn);
                b.newRot = PhysicsGeo.TurnZ(rb.transform.rotation, turn + (b.wheel ? b.spin * dt : 0f));
                Vector2 pos = p - PhysicsGeo.Rotate(b.newRot, rb.centerOfMass);
                b.newPos = new Vector3(pos.x, pos.y, rb.transform.position.z);
                rb.linearVelocity = g.V + PhysicsGeo.Cross(g.W, p - c);
                rb.angularVelocityDeg = (g.W + (b.wheel ? b.spin : 0f)) / PhysicsGeo.Deg2Rad;
            }

            foreach (Contact ct in contacts)
            {
                ct.b.ext += ct.h.normal * ct.accN + ct.t * ct.accT;
                if (ct.h.depth > -Touch || ct.accN > 0f)
                {
                    Touching(ct, current);
                }
            }
            Stress(g, dt, breaking);
        }

        static Vector2 PointVelocity(Group g, Contact ct)
        {
            Vector2 v = g.V + PhysicsGeo.Cross(g.W, ct.h.point - g.c0);
            return ct.b.wheel ? v + PhysicsGeo.Cross(ct.b.spin, ct.h.point - ct.b.p) : v;
        }

        static float Mass(Group g, Contact ct, Vector2 d)
        {
            float rn = PhysicsGeo.Cross(ct.h.point - g.c0, d);
            float k = 1f / g.M + rn * rn / g.I;
            if (ct.b.wheel)
            {
                float wn = PhysicsGeo.Cross(ct.h.point - ct.b.p, d);
                k += wn * wn / ct.b.wheelInertia;
            }
            return k;
        }

        static void Apply(Group g, Contact ct, Vector2 j)
        {
            g.V += j / g.M;
            g.W += PhysicsGeo.Cross(ct.h.point - g.c0, j) / g.I;
            if (ct.b.wheel)
            {
                ct.b.spin += PhysicsGeo.Cross(ct.h.point - ct.b.p, j) / ct.b.wheelInertia;
            }
        }

        static void Touching(Contact ct, Dictionary<(int, int), Pair> current)
        {
            var key = (ct.dyn.c.GetInstanceID(), ct.stat.c.GetInstanceID());
            Pair p;
            if (!current.TryGetValue(key, out p))
            {
                current[key] = p = new Pair { a = ct.dyn.c, b = ct.stat.c };
                p.toA = new Collision2D { collider = p.b, gameObject = p.b.gameObject, relativeVelocity = -ct.vRel, contacts = new ContactPoint2D[0] };
                p.toB = new Collision2D { collider = p.a, gameObject = p.a.gameObject, relativeVelocity = ct.vRel, contacts = new ContactPoint2D[0] };
            }
            p.toA.contacts = Append(p.toA.contacts, new ContactPoint2D { point = ct.h.point, normal = ct.h.normal });
            p.toB.contacts = Append(p.toB.contacts, new ContactPoint2D { point = ct.h.point, normal = -ct.h.normal });
        }

        static ContactPoint2D[] Append(ContactPoint2D[] list, ContactPoint2D point)
        {
            Array.Resize(ref list, list.Length + 1);
            list[list.Length - 1] = point;
            return list;
        }

        // Each joint carries the share of outside pushes (contacts, added forces) that the bodies on its far
        // side need to keep moving with the group; the load is spread over the joint network like a current.
        static void Stress(Group g, float dt, List<Joint2D> breaking)
        {
            bool breakable = false;
            foreach (var l in g.links)
            {
                breakable |= !float.IsInfinity(l.j.breakForce);
            }
            if (!breakable)
            {
                return;
            }
            Vector2 total = Vector2.zero;
            foreach (Body b in g.bodies)
            {
                total += b.ext;
            }
            var phi = new Dictionary<Body, Vector2>();
            var load = new Dictionary<Body, Vector2>();
            var near = new Dictionary<Body, List<Body>>();
            foreach (Body b in g.bodies)
            {
                phi[b] = Vector2.zero;
                load[b] = b.ext - total * (b.m / g.M);
                near[b] = new List<Body>();
            }
            foreach (var l in g.links)
            {
                near[l.a].Add(l.b);
                near[l.b].Add(l.a);
            }
            float tolerance = 1e-4f * (total.magnitude + g.M * 1e-3f);
            for (int it = 0; it < 200; it++)
            {
                float change = 0f;
                foreach (Body b in g.bodies)
                {
                    if (near[b].Count == 0)
                    {
                        continue;
                    }
                    Vector2 sum = load[b];
                    foreach (Body o in near[b])
                    {
                        sum += phi[o];
                    }
                    change = Math.Max(change, (sum / near[b].Count - phi[b]).magnitude);
                    phi[b] = sum / near[b].Count;
                }
                if (change < tolerance)
                {
                    break;
                }
            }
            foreach (var l in g.links)
            {
                float f = (phi[l.a] - phi[l.b]).magnitude / dt;
                l.j.stress += (f - l.j.stress) * 0.5f;
                if (l.j.stress > l.j.breakForce && !l.j.broken)
                {
                    l.j.broken = true;
                    breaking.Add(l.j);
                }
            }
        }

        // Trigger enter/exit between colliders of different bodies (at least one body, one trigger).
        static void Triggers(Dictionary<Rigidbody2D, Body> bodies, List<(Component, string, object)> outbox)
        {
            var cols = Colliders(bodies);
            var now = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int k = i + 1; k < cols.Count; k++)
                {
                    Col a = cols[i], b = cols[k];
                    if ((a.c.isTrigger || b.c.isTrigger) && (a.b != null || b.b != null) && a.b != b.b
                        && a.s.Near(b.s, 0f) && PhysicsGeo.Overlap(a.s, b.s))
                    {
                        int ia = a.c.GetInstanceID(), ib = b.c.GetInstanceID();
                        now[ia < ib ? (ia, ib) : (ib, ia)] = new Pair { a = a.c, b = b.c };
                    }
                }
            }
            foreach (var kv in now)
            {
                if (!triggers.ContainsKey(kv.Key))
                {
                    Post(outbox, kv.Value.a, "OnTriggerEnter2D", kv.Value.b);
                    Post(outbox, kv.Value.b, "OnTriggerEnter2D", kv.Value.a);
                }
            }
            foreach (var kv in triggers)
            {
                if (!now.ContainsKey(kv.Key) && kv.Value.a != null && kv.Value.b != null)
                {
                    Post(outbox, kv.Value.a, "OnTriggerExit2D", kv.Value.b);
                    Post(outbox, kv.Value.b, "OnTriggerExit2D", kv.Value.a);
                }
            }
            triggers = now;
        }

        // A message goes to the collider's object and, if elsewhere, to its body's object.
        static void Post(List<(Component, string, object)> outbox, Collider2D c, string msg, object arg)
        {
            if (c == null)
            {
                return;
            }
            outbox.Add((c, msg, arg));
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
            {
                outbox.Add((rb, msg, arg));
            }
        }
    }
}
