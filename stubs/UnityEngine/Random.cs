// Stand-in for Unity's Random (UnityEngine): pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // min and max inclusive
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();

        // max exclusive; min when max <= min
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
