// The input script: one command a line, turned into frames and input as a player would give them.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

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
				case "screen": Screen(); break;
				case "quit": Quit(); break;
				default: Console.Out.WriteLine("Host: unknown command: " + words[0]); break;
			}
		}

		/// <summary>The active scene's name and every visible text with its path.</summary>
		static void Screen()
		{
			Console.Out.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (UnityEngine.UI.Graphic g in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Graphic>())
			{
				var text = g.GetType().GetProperty("text");
				if (text != null) Console.Out.WriteLine(K.Unity.GetHierarchicalName(g.gameObject) + ": " + text.GetValue(g));
			}
		}
	}
}
