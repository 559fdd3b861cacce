// The scene builders: each makes the objects a scene holds, with the fields set as a designer would.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Builds the named scene: the static method of this class with the scene's name.</summary>
		public static void Build(string name)
		{
			MethodInfo builder = typeof(Scenes).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, Type.EmptyTypes);
			if (builder != null) builder.Invoke(null, null);
			else Debug.Log("Host: scene " + name + " has no objects here");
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
