// Stand-in for UnityEngine.Input: the keyboard, mouse and pad, set by the host each frame from its
// input script. Names are keys (RightArrow, A...), buttons (Submit, Cancel, Pause, ExitOffice...) or
// mouse buttons (Mouse0..2); Horizontal and Vertical come from the arrows and WASD.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<string> sHeld = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static HashSet<string> sDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static HashSet<string> sUp = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public static Vector3 mousePosition { get; set; }

		/// <summary>Host: the input goes down now.</summary>
		public static void Press(string name) { if (sHeld.Add(name)) sDown.Add(name); }
		/// <summary>Host: the input comes up now.</summary>
		public static void Release(string name) { if (sHeld.Remove(name)) sUp.Add(name); }
		/// <summary>Host: after each frame, the downs and ups are over.</summary>
		public static void EndFrame() { sDown.Clear(); sUp.Clear(); }

		public static bool GetButton(string name) { return sHeld.Contains(name); }
		public static bool GetButtonDown(string name) { return sDown.Contains(name); }
		public static bool GetButtonUp(string name) { return sUp.Contains(name); }
		public static bool GetMouseButton(int button) { return sHeld.Contains("Mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return sDown.Contains("Mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return sUp.Contains("Mouse" + button); }
		public static bool anyKey { get { return sHeld.Count > 0; } }
		public static bool anyKeyDown { get { return sDown.Count > 0; } }

		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name)
		{
			if (string.Equals(name, "Horizontal", StringComparison.OrdinalIgnoreCase)) return Axis("RightArrow", "D") - Axis("LeftArrow", "A");
			if (string.Equals(name, "Vertical", StringComparison.OrdinalIgnoreCase)) return Axis("UpArrow", "W") - Axis("DownArrow", "S");
			return sHeld.Contains(name) ? 1f : 0f;
		}
		static float Axis(string a, string b) { return sHeld.Contains(a) || sHeld.Contains(b) ? 1f : 0f; }
	}
}
