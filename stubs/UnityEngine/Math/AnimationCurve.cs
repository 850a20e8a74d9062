// Engine stand-in: AnimationCurve and Keyframe (plain re-implementation of the Unity 5 API the game calls).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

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
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
                m_Keys = copy;
            }
        }

        public int length { get { return m_Keys.Length; } }

        // Values are clamped outside the key range; cubic Hermite between neighbouring keys.
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            int n = k.Length;
            if (n == 0) return 0f;
            // The value is always clamped because this stub has no wrap modes; Unity's preWrapMode
            // and postWrapMode can also loop or ping-pong the curve.
            if (time <= k[0].time) return k[0].value;
            if (time >= k[n - 1].time) return k[n - 1].value;

            int i = 0;
            while (i < n - 2 && time >= k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;

            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }
}
