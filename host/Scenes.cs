// The scene builders: each makes the objects a scene holds, with the fields set as a designer would.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Build(string name)
		{
			switch (name)
			{
				case "Boot": Boot(); break;
				default: Debug.Log("Host: scene " + name + " has no objects here"); break;
			}
		}

		// Helpers --------------------------------------------------------
		public static GameObject Obj(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			setup?.Invoke(c);
			return c;
		}

		public static TextAsset Data(string file) { return TextAsset.FromFile(Path.Combine(AppContext.BaseDirectory, "data", file)); }
	}
}
