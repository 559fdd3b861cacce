// UI building helpers for the scene builders: texts, buttons wired to a handler, panels.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		public static Text Txt(GameObject parent, string name, string text)
		{
			Text t = Add<Text>(Obj(name, parent));
			t.text = text;
			return t;
		}

		/// <summary>A button with a label, its click wired (as a designer does) to a method of the target.</summary>
		public static Button Btn(GameObject parent, string name, string label, Object target = null, string method = null)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Button b = Add<Button>(go);
			Txt(go, "Text", label);
			if (target != null) b.onClick.AddPersistentListener(target, method);
			return b;
		}

		public static GameObject Panel(GameObject parent, string name, bool active = true)
		{
			GameObject go = Obj(name, parent);
			go.SetActive(active);
			return go;
		}
	}
}
