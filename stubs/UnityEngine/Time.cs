// Stands in for Unity's Time and Screen: fixed 0.02 s steps, scaled by timeScale; a 1280x720 screen.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, realD, dtD;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)timeD;
		public static float realtimeSinceStartup => (float)realD;
		public static int frameCount { get; private set; }

		internal static void Advance(double step)
		{
			frameCount++;
			dtD = step * timeScale;
			deltaTime = (float)dtD;
			timeD += dtD;
			realD += step;
		}
		internal static void Reset() { timeD = realD = dtD = 0; deltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed here, while Unity's Screen.width and height report the real window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}
}
