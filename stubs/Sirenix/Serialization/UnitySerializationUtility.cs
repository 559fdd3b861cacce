// Stand-in for the Odin Serializer plug-in: UnitySerializationUtility saves a component's fields as text and reads them back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Sirenix.OdinInspector;

namespace Sirenix.Serialization
{
	/// <summary>
	/// The text has one "fieldName: value" line per field; each value is JSON on one line: null, true, false, a number (NaN and
	/// infinities as strings), a "string" with \n \" \\ \uXXXX escapes (enums and chars too), [item,...] for arrays and collections,
	/// [[key,value],...] for dictionaries, {"field":value,...} for other objects, {"$ref":n} for the engine object at index n
	/// of the reference list, and {"$type":"Type, Assembly","$v":value} when the value's type is not the field's own.
	/// Saved fields: public instance fields and non-public ones marked [SerializeField] or [OdinSerialize], from the type and
	/// its bases up to MonoBehaviour; not [NonSerialized], readonly or delegate fields. The format argument is ignored.
	/// </summary>
	public static class UnitySerializationUtility
	{
		static readonly CultureInfo sInv = CultureInfo.InvariantCulture;
		static readonly JsonDocumentOptions sJsonOptions = new JsonDocumentOptions { MaxDepth = 1000 };
		static readonly Type[] sStopTypes = { typeof(object), typeof(SerializedMonoBehaviour), typeof(UnityEngine.MonoBehaviour), typeof(UnityEngine.Behaviour), typeof(UnityEngine.Component), typeof(UnityEngine.Object) };

		public static void SerializeUnityObject(UnityEngine.Object unityObject, ref string data, ref List<UnityEngine.Object> referencedUnityObjects, DataFormat format)
		{
			if (ReferenceEquals(unityObject, null)) throw new ArgumentNullException(nameof(unityObject));
			if (referencedUnityObjects == null) referencedUnityObjects = new List<UnityEngine.Object>();
			StringBuilder sb = new StringBuilder();
			HashSet<object> path = new HashSet<object>(ReferenceEqualityComparer.Instance) { unityObject };
			foreach (FieldInfo f in Fields(unityObject.GetType()))
			{
				if (sb.Length > 0) sb.Append('\n');
				sb.Append(f.Name).Append(": ");
				Write(sb, f.GetValue(unityObject), f.FieldType, referencedUnityObjects, path);
			}
			data = sb.ToString();
		}

		/// <summary>
		/// Sets the fields named in the text on the live object. Fields the text lacks keep their values; unknown names and
		/// unreadable lines are skipped. A reference index missing from the list reads as null.
		/// </summary>
		public static void DeserializeUnityObject(UnityEngine.Object unityObject, ref string data, ref List<UnityEngine.Object> referencedUnityObjects, DataFormat format)
		{
			if (ReferenceEquals(unityObject, null)) throw new ArgumentNullException(nameof(unityObject));
			Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
			foreach (string line in (data ?? string.Empty).Split('\n'))
			{
				int colon = line.IndexOf(':');
				if (colon > 0) Try(() => values[line.Substring(0, colon).Trim()] = JsonDocument.Parse(line.Substring(colon + 1), sJsonOptions).RootElement, "unreadable line skipped: " + line);
			}
			Fill(unityObject, values, referencedUnityObjects);
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			HashSet<string> seen = new HashSet<string>();
			for (; t != null && Array.IndexOf(sStopTypes, t) < 0; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool marked = f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField), true) || f.IsDefined(typeof(OdinSerializeAttribute), true);
					if (marked && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) && seen.Add(f.Name)) yield return f;
				}
			}
		}

		static void Fill(object target, Dictionary<string, JsonElement> values, List<UnityEngine.Object> refs)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (values.TryGetValue(f.Name, out JsonElement node)) Try(() => f.SetValue(target, Read(node, f.FieldType, refs)), target.GetType().Name + "." + f.Name + " not read");
			}
		}

		static void Try(Action action, string failure)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogWarning("UnitySerializationUtility: " + failure + "\n" + ex.Message);
			}
		}

		// Element type and Add method of an array or of a collection with Add(T); null for anything else.
		static Type ElementType(Type t, out MethodInfo add)
		{
			add = null;
			if (t.IsArray) return t.GetElementType();
			Type[] args = GenericArgs(t, typeof(IEnumerable<>));
			add = args == null ? null : t.GetMethod("Add", new[] { args[0] });
			return add == null ? null : args[0];
		}

		static Type[] GenericArgs(Type t, Type definition)
		{
			foreach (Type i in t.GetInterfaces())
			{
				if (i.IsGenericType && i.GetGenericTypeDefinition() == definition) return i.GetGenericArguments();
			}
			return null;
		}

		static void Write(StringBuilder sb, object v, Type declared, List<UnityEngine.Object> refs, HashSet<object> path)
		{
			Type t = v?.GetType();
			if (v == null || (v is UnityEngine.Object dead && dead == null)) sb.Append("null");
			else if (v is UnityEngine.Object uo)
			{
				if (!refs.Exists(r => ReferenceEquals(r, uo))) refs.Add(uo);
				sb.Append("{\"$ref\":").Append(refs.FindIndex(r => ReferenceEquals(r, uo)).ToString(sInv)).Append('}');
			}
			else if (t != declared && t != Nullable.GetUnderlyingType(declared))
			{
				WriteString(sb.Append("{\"$type\":"), t.FullName + ", " + t.Assembly.GetName().Name);
				Write(sb.Append(",\"$v\":"), v, t, refs, path);
				sb.Append('}');
			}
			else if (v is string || v is char || t.IsEnum) WriteString(sb, v.ToString());
			else if (v is bool b) sb.Append(b ? "true" : "false");
			else if (v is float || v is double) WriteNumber(sb, ((IFormattable)v).ToString("R", sInv));
			else if (t.IsPrimitive || v is decimal) sb.Append(((IFormattable)v).ToString(null, sInv));
			else if (!t.IsValueType && !path.Add(v)) sb.Append("null");	// a reference cycle: the inner occurrence is cut
			else
			{
				WriteComposite(sb, v, t, refs, path);
				path.Remove(v);
			}
		}

		static void WriteComposite(StringBuilder sb, object v, Type t, List<UnityEngine.Object> refs, HashSet<object> path)
		{
			string sep = "";
			if (v is IDictionary dict)
			{
				Type[] kv = GenericArgs(t, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
				sb.Append('[');
				foreach (DictionaryEntry e in dict)
				{
					Write(sb.Append(sep).Append('['), e.Key, kv[0], refs, path);
					Write(sb.Append(','), e.Value, kv[1], refs, path);
					sb.Append(']');
					sep = ",";
				}
				sb.Append(']');
				return;
			}
			Type elementType = ElementType(t, out _);
			sb.Append(elementType != null ? '[' : '{');
			if (elementType != null)
			{
				foreach (object item in (IEnumerable)v)
				{
					Write(sb.Append(sep), item, elementType, refs, path);
					sep = ",";
				}
			}
			else
			{
				foreach (FieldInfo f in Fields(t))
				{
					WriteString(sb.Append(sep), f.Name);
					Write(sb.Append(':'), f.GetValue(v), f.FieldType, refs, path);
					sep = ",";
				}
			}
			sb.Append(elementType != null ? ']' : '}');
		}

		static void WriteNumber(StringBuilder sb, string number)
		{
			if (char.IsDigit(number[number.Length - 1])) sb.Append(number);
			else WriteString(sb, number);	// NaN, Infinity, -Infinity
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c < ' ' || c == '\x7f' || char.IsSurrogate(c)) sb.Append("\\u").Append(((int)c).ToString("x4", sInv));
				else sb.Append(c);
			}
			sb.Append('"');
		}

		// Turns a parsed JSON value into a value of type t.
		static object Read(JsonElement node, Type t, List<UnityEngine.Object> refs)
		{
			JsonValueKind kind = node.ValueKind;
			if (kind == JsonValueKind.Object && node.TryGetProperty("$ref", out JsonElement index))
			{
				int i = index.GetInt32();
				UnityEngine.Object uo = refs != null && i >= 0 && i < refs.Count ? refs[i] : null;
				return t.IsInstanceOfType(uo) ? uo : null;
			}
			if (kind == JsonValueKind.Object && node.TryGetProperty("$type", out JsonElement typeName))
			{
				Type concrete = FindType(typeName.GetString());
				if (concrete == null || !t.IsAssignableFrom(concrete)) throw new FormatException("type " + typeName + " does not fit " + t.Name);
				return Read(node.GetProperty("$v"), concrete, refs);
			}
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (kind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (kind != JsonValueKind.Array && kind != JsonValueKind.Object)
			{
				string s = kind == JsonValueKind.String ? node.GetString() : node.GetRawText();
				if (t == typeof(string)) return s;
				if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
				if (t == typeof(bool)) return bool.Parse(s);
				if (t.IsEnum) return Enum.Parse(t, s);
				return Convert.ChangeType(s, t, sInv);
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return null;
			Type elementType = ElementType(t, out MethodInfo add);
			if (t.IsArray)
			{
				Array array = Array.CreateInstance(elementType, node.GetArrayLength());
				for (int i = 0; i < array.Length; i++) array.SetValue(Read(node[i], elementType, refs), i);
				return array;
			}
			object result = Create(t);
			if (result is IDictionary dict)
			{
				Type[] kv = GenericArgs(t, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
				foreach (JsonElement pair in node.EnumerateArray()) dict[Read(pair[0], kv[0], refs)] = Read(pair[1], kv[1], refs);
			}
			else if (add != null)
			{
				foreach (JsonElement item in node.EnumerateArray()) add.Invoke(result, new[] { Read(item, elementType, refs) });
			}
			else
			{
				Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
				foreach (JsonProperty p in node.EnumerateObject()) values[p.Name] = p.Value;
				Fill(result, values, refs);
			}
			return result;
		}

		static object Create(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static Type FindType(string name)
		{
			Type t = Type.GetType(name, false);
			int comma = name.LastIndexOf(", ", StringComparison.Ordinal);
			string fullName = comma >= 0 ? name.Substring(0, comma) : name;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) t = t ?? a.GetType(fullName, false);
			return t;
		}
	}
}
