// The start: builds the first scene, then runs frames at a fixed step while it reads the input script.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public const float Step = 1f / 30f;
		public const string FirstScene = "Boot";

		public static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Script script = new Script();
			Application.QuitHandler = script.Quit;
			Engine.SceneBuilder = Scenes.Build;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Console.Out.WriteLine("Host: scene " + scene.name + " is active");
			Engine.LoadFirstScene(FirstScene);
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			string line;
			while (!script.Done && (line = input.ReadLine()) != null)
			{
				script.Run(line);
			}
			return 0;
		}
	}
}
