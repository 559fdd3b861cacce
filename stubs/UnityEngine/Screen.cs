// Stand-in for UnityEngine.Screen: a 1920x1080 full-screen display at 60 Hz unless SetResolution
// changes it (the host may call it too; each change is logged); resolutions lists the modes the display offers.
namespace UnityEngine
{
	public static class Screen
	{
		static readonly Resolution[] sModes =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1366, height = 768, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions { get { return (Resolution[])sModes.Clone(); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; Debug.Log("Screen.SetResolution: " + w + " x " + h + (full ? ", full screen" : ", windowed")); }
	}
}
