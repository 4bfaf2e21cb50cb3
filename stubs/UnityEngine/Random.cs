// Stand-in for the engine: the global random number source.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        /// <summary>
        /// Numbers come from System.Random, so a seed gives other values than Unity's generator.
        /// </summary>
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        public static float value { get { return (float)s_Rng.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }

        public static int Range(int min, int max) { return min < max ? s_Rng.Next(min, max) : min; }
    }
}
