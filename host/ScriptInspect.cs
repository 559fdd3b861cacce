// The input script's look at what the screen doesn't print: an object's components with their settings
// (a light's intensity, a camera layer's effects), as the engine's inspector shows them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public partial class Script
	{
		static string Num(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }

		/// <summary>One line a component (but the transform): its type, enabled, and its own public settings of plain types.
		/// The path is the rest of the line, so names may hold spaces.</summary>
		static void Inspect(GameObject go, string line)
		{
			if (go == null) { Report(false, line); return; }
			foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
			{
				List<string> parts = new List<string> { c.GetType().Name + ":" };
				if (c is Behaviour b) parts.Add("enabled=" + b.enabled);
				for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					const BindingFlags Own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
					foreach (PropertyInfo p in t.GetProperties(Own).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)) Add(parts, p.Name, p.PropertyType, () => p.GetValue(c));
					foreach (FieldInfo f in t.GetFields(Own)) Add(parts, f.Name, f.FieldType, () => f.GetValue(c));
				}
				Console.Out.WriteLine("inspect: " + string.Join(" ", parts));
			}
		}

		static void Add(List<string> parts, string name, Type type, Func<object> get)
		{
			string v = Plain(type, get());
			if (v == null && type.IsClass && type.IsSerializable && type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
			{
				object o = get();
				if (o != null) v = "{" + string.Join(" ", type.GetFields().Select(f => f.Name + "=" + Plain(f.FieldType, f.GetValue(o)))) + "}";
			}
			if (v != null) parts.Add(name + "=" + v);
		}

		static string Plain(Type type, object value)
		{
			if (value is LayerMask m) return m.value.ToString(CultureInfo.InvariantCulture);
			if (value is float f) return Num(f);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
			return null;
		}
	}
}
