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
	public class Script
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
				case "type": Report(UIInput.Type(Find(words[1]), words.Length > 2 ? words[2] : ""), line); Frames(1); break;
				case "set": Report(UIInput.Set(Find(words[1]), words[2]), line); Frames(1); break;
				case "screen": Screen(); break;
				case "sounds": Sounds(); break;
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

		/// <summary>The mouse onto the object: a UI element under a canvas directly, a 3D object through the main camera.</summary>
		static bool PointAt(GameObject go)
		{
			if (go == null || Camera.main == null) return false;
			Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
			return true;
		}

		/// <summary>A pointer click: on a UI element as the UI input module gives it, else with the mouse over the object.</summary>
		static bool Click(GameObject go)
		{
			if (go == null) return false;
			if (go.GetComponentInParent<Canvas>() != null)
			{
				bool done = UIInput.Click(go);
				Frames(1);
				return done;
			}
			if (!PointAt(go)) return false;
			Frames(1);
			Input.Press("Mouse0");
			Frames(1);
			Input.Release("Mouse0");
			Frames(1);
			return true;
		}

		/// <summary>Press on one object, move the mouse to the other over a few frames, release there.</summary>
		static bool Drag(GameObject from, GameObject to)
		{
			if (!PointAt(from) || to == null) return false;
			Frames(1);
			Input.Press("Mouse0");
			Frames(1);
			Vector3 start = Input.mousePosition, end = Camera.main.WorldToScreenPoint(to.transform.position);
			for (int i = 1; i <= 10; ++i)
			{
				Input.mousePosition = Vector3.Lerp(start, end, i / 10f);
				Frames(1);
			}
			Input.Release("Mouse0");
			Frames(2);
			return true;
		}

		/// <summary>Every sound playing (what a player hears): its clip's name.</summary>
		static void Sounds()
		{
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			{
				if (a.isPlaying && a.clip != null) Console.Out.WriteLine("sound: " + a.clip.name);
			}
		}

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
