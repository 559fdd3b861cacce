// Stand-in for UnityEngine.Random: a seeded generator (seed 0 unless InitState is called).
namespace UnityEngine
{
	/// <summary>
	/// Unless InitState is called, each run gives the same sequence, unlike Unity, which seeds
	/// differently at startup.
	/// </summary>
	public static class Random
	{
		static System.Random sRandom = new System.Random(0);

		public static void InitState(int seed) { sRandom = new System.Random(seed); }
		public static float value { get { return (float)sRandom.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
		public static Vector3 insideUnitSphere { get { return new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized * value; } }
		public static Vector2 insideUnitCircle { get { return new Vector2(Range(-1f, 1f), Range(-1f, 1f)).normalized * value; } }
	}
}
