// The input script: one command a line, turned into frames and input as a player would give them.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	public partial class Script
	{
		public bool Done { get; private set; }

		public void Quit() { Done = true; }

		public static void Frames(int count)
		{
			for (int i = 0; i < count; ++i)
			{
				Engine.Step(Program.Step);
				Input.EndFrame();
			}
		}

		static int FramesFor(string seconds) { return (int)Math.Ceiling(float.Parse(seconds, CultureInfo.InvariantCulture) / Program.Step); }

		public void Run(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			Console.Out.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "frames": Frames(int.Parse(words[1])); break;
				case "seconds": Frames(FramesFor(words[1])); break;
				case "press": Input.Press(words[1]); Frames(1); Input.Release(words[1]); Frames(1); break;
				case "hold": Input.Press(words[1]); Frames(FramesFor(words[2])); Input.Release(words[1]); Frames(1); break;
				case "click": Report(Click(Find(words[1])), line); break;
				case "drag": Report(Drag(Find(words[1]), Find(words[2])), line); break;
				case "type": Report(Pointer(Find(words[1]), go => UIInput.Type(go, words.Length > 2 ? words[2] : "")), line); break;
				case "set": Report(UIInput.Set(Find(words[1]), words[2]), line); Frames(1); break;
				case "screen": Screen(); break;
				case "sounds": Sounds(); break;
				case "rumble": Console.Out.WriteLine("rumble: " + Handheld.sVibrateCount); break;
				case "inspect": Inspect(Find(line.Trim().Substring(8)), line); break;
				case "look": Look(string.Join(" ", words.Skip(1))); break;
				case "quit": Quit(); break;
				default: Console.Out.WriteLine("Host: unknown command: " + words[0]); break;
			}
		}

		/// <summary>An active object by its hierarchy path; "name[2]" is the second active sibling of that name.</summary>
		static GameObject Find(string path)
		{
			if (path == null) return null;
			IEnumerable<Transform> level = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
			Transform found = null;
			foreach (string part in path.Split('/'))
			{
				Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
				string name = m.Success ? m.Groups[1].Value : part;
				found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault();
				if (found == null) return null;
				level = found.Cast<Transform>();
			}
			return found.gameObject;
		}
		static void Report(bool done, string line) { if (!done) Console.Out.WriteLine("Host: nothing took: " + line.Trim()); }

		static bool IsUI(GameObject go) { return go.GetComponentInParent<Canvas>() != null; }
		/// <summary>Where the object is on the screen: a UI element under a canvas directly, a 3D object through the main camera.</summary>
		static Vector3 ScreenPoint(GameObject go) { return IsUI(go) ? go.transform.position : Camera.main.WorldToScreenPoint(go.transform.position); }

		/// <summary>The mouse onto the object.</summary>
		static bool PointAt(GameObject go)
		{
			if (go == null || (!IsUI(go) && Camera.main == null)) return false;
			Input.mousePosition = ScreenPoint(go);
			return true;
		}

		/// <summary>A pointer click: the mouse onto the object, its left button down (a UI element takes the click
		/// as the UI input module gives it), then up.</summary>
		static bool Click(GameObject go) { return Pointer(go, g => !IsUI(g) || UIInput.Click(g)); }

		/// <summary>The mouse onto the object for a frame, its left button down for a frame (the game sees the pointer in
		/// use), then what the UI input module does with the press (a click, typing), and the button up.</summary>
		static bool Pointer(GameObject go, Func<GameObject, bool> press)
		{
			if (!PointAt(go)) return false;
			Frames(1);
			Input.Press("Mouse0");
			Frames(1);
			bool done = press(go);
			Input.Release("Mouse0");
			Frames(1);
			return done;
		}

		/// <summary>Press on one object, move the mouse to the other over a few frames, hold it there a moment, release.</summary>
		static bool Drag(GameObject from, GameObject to)
		{
			if (!PointAt(from) || to == null) return false;
			Frames(1);
			Input.Press("Mouse0");
			Frames(1);
			Vector3 start = Input.mousePosition, end = ScreenPoint(to);
			for (int i = 1; i <= 10; ++i)
			{
				Input.mousePosition = Vector3.Lerp(start, end, i / 10f);
				Frames(1);
			}
			// Held still over the target a moment, as a hand does, so what lies under it is known.
			Frames(2);
			Input.Release("Mouse0");
			Frames(2);
			return true;
		}

		/// <summary>The master volume, then every sound playing (what a player hears): its clip's name, then its source's volume.</summary>
		static void Sounds()
		{
			Console.Out.WriteLine("volume: " + Num(AudioListener.volume));
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			{
				if (a.isPlaying && a.clip != null) Console.Out.WriteLine("sound: " + a.clip.name + "\n  volume: " + Num(a.volume));
			}
		}

		/// <summary>What a player sees of an object: where it stands, how it is turned, its size, whether its mesh
		/// shows, which mesh in what material, its alpha, a camera's field of view, a post-processing volume's weight.</summary>
		static void Look(string path)
		{
			GameObject go = Find(path);
			if (go == null) { Console.Out.WriteLine("look " + path + ": not there"); return; }
			Transform t = go.transform;
			string s = "look " + path + ": at " + F(t.position) + " turned " + F(t.eulerAngles) + " size " + F(t.localScale);
			Renderer r = go.GetComponent<Renderer>();
			if (r != null) s += (r.enabled ? " shows " : " hidden ") + (r.sharedMaterial != null ? r.sharedMaterial.name + " queue " + r.sharedMaterial.renderQueue : "");
			MeshFilter mf = go.GetComponent<MeshFilter>();
			if (mf != null && mf.sharedMesh != null) s += " mesh " + mf.sharedMesh.name;
			UnityEngine.UI.Graphic g = go.GetComponent<UnityEngine.UI.Graphic>();
			CanvasGroup cg = go.GetComponent<CanvasGroup>();
			if (g != null || cg != null) s += " alpha " + F(cg != null ? cg.alpha : g.color.a * g.canvasRenderer.GetAlpha());
			Camera cam = go.GetComponent<Camera>();
			if (cam != null) s += " fov " + F(cam.fieldOfView);
			UnityEngine.Rendering.PostProcessing.PostProcessVolume v = go.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
			if (v != null) s += " weight " + F(v.weight);
			Console.Out.WriteLine(s);
		}
		static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
		static string F(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }

		/// <summary>The active scene's name and every visible text with its path.</summary>
		static void Screen()
		{
			Console.Out.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (UnityEngine.UI.Graphic g in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Graphic>())
			{
				var text = g.GetType().GetProperty("text");
				if (text != null && UIInput.IsVisible(g)) Console.Out.WriteLine(K.Unity.GetHierarchicalName(g.gameObject) + ": " + text.GetValue(g));
			}
			foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.Out.WriteLine(K.Unity.GetHierarchicalName(t.gameObject) + ": " + t.text);
		}
	}
}
