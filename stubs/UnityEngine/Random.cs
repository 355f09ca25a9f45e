// Part of the stand-in for the Unity engine: random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)generator.Next(0, (1 << 24) + 1) / (1 << 24); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min to max, max excluded; min when max is not above it.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.sqrMagnitude > 1f);
                return point;
            }
        }
    }
}
