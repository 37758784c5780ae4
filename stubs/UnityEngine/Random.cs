// Stand-in for the Unity engine's Random (UnityEngine): a seeded System.Random behind its calls.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		/// <summary>Float range with both ends included, as the engine's.</summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

		/// <summary>Int range with max excluded, as the engine's.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		public static float value { get { return (float)random.NextDouble(); } }
	}
}
