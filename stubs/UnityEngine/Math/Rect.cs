// Stand-in for UnityEngine.Rect: 2D rectangle from (x, y) with width and height.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// With a negative width Unity's xMin is just x. Here it is the smaller edge, so flipped
        /// rects still contain points.
        /// </summary>
        [JsonIgnore] public float xMin { get { return Math.Min(x, x + width); } }
        [JsonIgnore] public float xMax { get { return Math.Max(x, x + width); } }
        [JsonIgnore] public float yMin { get { return Math.Min(y, y + height); } }
        [JsonIgnore] public float yMax { get { return Math.Max(y, y + height); } }
        [JsonIgnore] public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

        // Min edges inclusive, max edges exclusive, as in Unity.
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
        public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

        public bool Equals(Rect o) { return x.Equals(o.x) && y.Equals(o.y) && width.Equals(o.width) && height.Equals(o.height); }
        public override bool Equals(object obj) { return obj is Rect r && Equals(r); }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }

        public override string ToString()
        {
            return "(x:" + MathFormat.F(x, 2) + ", y:" + MathFormat.F(y, 2) + ", width:" + MathFormat.F(width, 2) + ", height:" + MathFormat.F(height, 2) + ")";
        }
    }
}
