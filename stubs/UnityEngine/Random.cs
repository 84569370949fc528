// Stand-in for Unity's UnityEngine.Random (engine not available here).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();
        static int s_seed;

        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        public static void InitState(int value)
        {
            s_seed = value;
            s_rng = new System.Random(value);
        }

        public static float value => (float)s_rng.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * (float)s_rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_rng.NextDouble() * Math.PI * 2.0, r = Math.Sqrt(s_rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_rng.NextDouble() * 2.0 - 1.0, a = s_rng.NextDouble() * Math.PI * 2.0, r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_rng.NextDouble(), 1.0 / 3.0);
    }
}
