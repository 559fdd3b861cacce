// Stand-in for UnityEngine.Application. persistentDataPath is $PERSISTENT_DATA_PATH when set; Quit ends the host.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor, Switch }

	public static class Application
	{
		/// <summary>Set by the host: what Quit does.</summary>
		public static Action QuitHandler;

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }
		/// <summary>
		/// Same folder as dataPath here; Unity uses a StreamingAssets folder under dataPath.
		/// </summary>
		public static string streamingAssetsPath { get { return dataPath; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always LinuxPlayer, whatever the host; Unity reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "game"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); QuitHandler?.Invoke(); }
	}
}
