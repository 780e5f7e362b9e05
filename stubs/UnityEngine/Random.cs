// Stand-in for UnityEngine.Random: deterministic random numbers (fixed seed).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_rng = new System.Random(0);

		// max exclusive; an empty range gives min
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }

		// both ends inclusive
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return (float)(s_rng.Next(0, 16777217) / 16777216.0); } }
	}
}
