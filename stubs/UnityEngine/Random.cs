// Stand-in for Unity's Random: random numbers from one shared System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (rng)
            {
                return rng.Next(min, max);
            }
        }

        public static float Range(float min, float max)
        {
            lock (rng)
            {
                return min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
            }
        }
    }
}
