// Stand-in for Unity's UnityEngine.Random: one shared generator (System.Random) that InitState reseeds,
// so a seeded sequence repeats.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Integer range: min inclusive, max exclusive (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            if (min < max)
                return generator.Next(min, max);
            return generator.Next(max + 1, min + 1);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            const int steps = 1 << 24;
            float t = generator.Next(0, steps + 1) / (float)steps;
            return min + (max - min) * t;
        }
    }
}
