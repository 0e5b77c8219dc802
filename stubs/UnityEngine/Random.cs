// Stands in for the Unity engine (UnityEngine): Random, the engine's random number source.
namespace UnityEngine
{
    public sealed class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>An int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
        }
    }
}
