// Engine stand-in: Random number helpers (plain re-implementation of the Unity 5 API the game calls).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object sync = new object();
        private static int currentSeed = Environment.TickCount;
        private static System.Random rng = new System.Random(currentSeed);

        public static int seed
        {
            get { lock (sync) return currentSeed; }
            set { lock (sync) { currentSeed = value; rng = new System.Random(value); } }
        }

        // Uniform in [0, 1], both ends inclusive.
        public static float value
        {
            get { lock (sync) return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
        }

        // Uniform in [min, max], both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Uniform in [min, max); returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (sync) return rng.Next(min, max);
        }

        // Uniform point inside the unit disc.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle, radius;
                lock (sync)
                {
                    angle = rng.NextDouble() * 2.0 * Math.PI;
                    radius = Math.Sqrt(rng.NextDouble());
                }
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
