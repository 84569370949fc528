// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys.Clear();
                if (value != null) m_keys.AddRange(value);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_keys.Count;
        public Keyframe this[int i] => m_keys[i];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe k)
        {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < k.time) i++;
            if (i < m_keys.Count && m_keys[i].time == k.time) return -1;
            m_keys.Insert(i, k);
            return i;
        }

        // Cubic Hermite between the two keys around t; clamped outside the key range.
        public float Evaluate(float t)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            if (t <= m_keys[0].time) return m_keys[0].value;
            if (t >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < t) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float tan = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
            return new AnimationCurve(new Keyframe(t0, v0, 0f, tan), new Keyframe(t1, v1, tan, 0f));
        }

        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) =>
            new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
    }
}
