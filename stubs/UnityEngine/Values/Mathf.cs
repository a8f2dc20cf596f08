// Stand-in for Unity's UnityEngine.Mathf: the float maths helpers the scripts call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Abs(float f) => Math.Abs(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;

        public static int FloorToInt(float f) => (int)Math.Floor(f);
        // Like Unity, halves round to the even neighbour.
        public static int RoundToInt(float f) => (int)Math.Round(f);

        // Moves t back and forth between 0 and length.
        public static float PingPong(float t, float length)
        {
            float span = length * 2f;
            float r = t - (float)Math.Floor(t / span) * span;
            return length - Math.Abs(r - length);
        }
    }
}
