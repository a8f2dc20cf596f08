// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: a curve of (time, value) keys that
// Evaluate interpolates linearly, holding the end values outside the keys; a curve without keys gives 0.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keyframes carry no tangents and Evaluate blends neighbouring keys linearly, where Unity's
    /// curves use Hermite tangents, so values between keys can differ from Unity's.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(m_Curve, (p, q) => p.time.CompareTo(q.time));
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public float Evaluate(float time)
        {
            Keyframe[] keys = m_Curve;
            if (keys == null || keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (keys[i].time < time)
                i++;
            Keyframe p = keys[i - 1], q = keys[i];
            float span = q.time - p.time;
            return span <= 0f ? q.value : p.value + (q.value - p.value) * ((time - p.time) / span);
        }
    }
}
