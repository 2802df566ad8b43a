// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe: keys sorted by time,
// evaluated by cubic Hermite between keys using their tangents, clamped outside the keys.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public Keyframe[] keys
        {
            get
            {
                return list.ToArray();
            }
            set
            {
                list.Clear();
                if (value != null)
                {
                    foreach (Keyframe k in value)
                    {
                        AddKey(k);
                    }
                }
            }
        }

        [JsonIgnore]
        public int length { get { return list.Count; } }

        public Keyframe this[int index] { get { return list[index]; } }

        // Inserts in time order; returns the index, or -1 when a key already has that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time)
            {
                i++;
            }
            if (i < list.Count && list[i].time == key.time)
            {
                return -1;
            }
            list.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            int n = list.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (time <= list[0].time)
            {
                return list[0].value;
            }
            if (time >= list[n - 1].time)
            {
                return list[n - 1].value;
            }
            int i = 1;
            while (list[i].time < time)
            {
                i++;
            }
            Keyframe k0 = list[i - 1], k1 = list[i];
            float m0 = k0.outTangent, m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value; // stepped (constant) segment
            }
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * m0
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * m1;
        }
    }
}
