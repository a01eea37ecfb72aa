// Stand-in for Unity's UnityEngine.Random: a seeded System.Random, so runs repeat; InitState reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        // uniform in [0, 1], both ends included
        public static float value => s_Rng.Next(0x1000001) / (float)0x1000000;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? s_Rng.Next(min, max) : min > max ? min - s_Rng.Next(min - max) : min;
    }
}
