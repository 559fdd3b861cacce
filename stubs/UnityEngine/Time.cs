// Stand-in for UnityEngine.Time: the host's fixed step, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		static float sStep;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return sStep * timeScale; } }
		public static float unscaledDeltaTime { get { return sStep; } }
		/// <summary>
		/// Unlike Unity, this is not smoothed: it is deltaTime itself.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// Unlike Unity, this is not reset when a scene loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			sStep = step;
			time += deltaTime;
			unscaledTime += step;
			++frameCount;
		}
	}
}
