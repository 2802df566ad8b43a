// Stand-in for UnityEngine.Physics2D: world gravity and the circle overlap query.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // Enabled colliders whose outline comes within the radius of the point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Engine.Components<Collider2D>(false))
            {
                if (c != null && c.enabled && PhysicsGeo.TouchesCircle(c.WorldShape(), point, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }
    }
}
