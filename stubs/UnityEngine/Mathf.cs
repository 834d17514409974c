// Stand-in for Unity's Mathf (UnityEngine): float math helpers the game calls.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan(float f) => (float)Math.Atan(f);
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        // like Unity: halves round to even
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }
}
