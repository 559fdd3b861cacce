// Stand-in for the engine's player loop (not part of Unity's API): the host drives it. It runs the
// MonoBehaviour messages, coroutines, Invoke timers, end-of-frame destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class SceneData { internal string _Name; internal int _Handle; }
		internal class InvokeTimer { internal MonoBehaviour _Owner; internal string _Method; internal float _Time; internal float _Repeat; }

		internal static int sSceneCount;
		internal static SceneData sActiveScene = new SceneData { _Name = "", _Handle = ++sSceneCount };
		internal static SceneData sDontDestroyScene = new SceneData { _Name = "DontDestroyOnLoad", _Handle = ++sSceneCount };
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Behaviour> sBehaviours = new List<Behaviour>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<InvokeTimer> sInvokes = new List<InvokeTimer>();
		static List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
		static bool sLoading;
		internal static AsyncOperation sPendingLoad;

		/// <summary>The host's builder of a scene's objects, called by name when the scene loads.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Called after each frame's Update, before coroutines (the physics and pointer step).</summary>
		public static event Action BeforeCoroutines;

		/// <summary>A prefab: kept out of every scene and inactive, so nothing on it wakes.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, (SceneData)null); }

		internal static IEnumerable<GameObject> AllSceneObjects() { return sObjects.Where(g => !g._Destroyed && g.transform.root.gameObject._Scene != null).ToArray(); }

		// Messages -------------------------------------------------------
		static MethodInfo Find(Type t, string name)
		{
			if (sMethods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type s = t; s != null && m == null; s = s.BaseType)
			{
				m = s.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			}
			return sMethods[(t, name)] = m;
		}

		internal static object Invoke(Behaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			try { return m.Invoke(b, ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			catch (Exception ex) { Debug.LogException(ex); }
			return null;
		}

		/// <summary>Calls a message by name; an IEnumerator it returns runs as a coroutine. False when there is no such method.</summary>
		internal static bool Call(Behaviour b, string name, object arg, bool isMessage)
		{
			if (Find(b.GetType(), name) == null) return false;
			object r = Invoke(b, name, arg);
			if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
			return true;
		}

		// Activity -------------------------------------------------------
		internal static List<KeyValuePair<GameObject, bool>> ActivityOf(GameObject g)
		{
			List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
			Walk(g, x => list.Add(new KeyValuePair<GameObject, bool>(x, x.activeInHierarchy)));
			return list;
		}
		static void Walk(GameObject g, Action<GameObject> a) { a(g); foreach (Transform c in g.transform._Children.ToArray()) Walk(c.gameObject, a); }

		internal static void ActivityChanged(List<KeyValuePair<GameObject, bool>> before)
		{
			if (sLoading) return;
			foreach (var kv in before)
			{
				GameObject g = kv.Key;
				bool now = g.activeInHierarchy;
				if (now == kv.Value) continue;
				foreach (Behaviour b in g._Components.OfType<Behaviour>().ToArray())
				{
					if (now) Wake(b);
					else if (b._Awoken && b._Enabled) { Call(b, "OnDisable", null, false); StopCoroutines(b as MonoBehaviour, null); }
				}
			}
		}
		static void Wake(Behaviour b)
		{
			if (b._Destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b._Awoken) { b._Awoken = true; Call(b, "Awake", null, false); }
			if (b._Enabled && !b._Destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b)) return;
			sBehaviours.Add(b);
			if (!sLoading && b.gameObject.activeInHierarchy) Wake(b);
		}

		// Instantiate ----------------------------------------------------
		internal static Object Clone(Object original, Transform parent)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object asset = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
				CopyFields(original, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, map);
			foreach (var kv in map.ToArray())
			{
				if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
			}
			copy._Scene = sActiveScene;
			copy.transform.SetParent(parent, false);
			copy.name = src.name + "(Clone)";
			if (!sLoading && copy.activeInHierarchy) Walk(copy, g => { foreach (Behaviour b in g._Components.OfType<Behaviour>().ToArray()) Wake(b); });
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, (SceneData)null) { tag = src.tag, layer = src.layer };
			g._ActiveSelf = src._ActiveSelf;
			map[src] = g;
			foreach (Component c in src._Components) map[c] = g.AddClone(c.GetType());
			foreach (Transform child in src.transform._Children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform._Parent = g.transform;
				g.transform._Children.Add(cg.transform);
			}
			return g;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to)._Enabled = fb._Enabled;
			for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Transform) && (f.Name == "_Parent" || f.Name == "_Children")) continue;
					if (Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}
		/// <summary>What Instantiate copies: the engine's own state, and the game's public or [SerializeField] fields; never [NonSerialized].</summary>
		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized) return false;
			return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}
		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object mo) ? mo : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
			// A plain object reached through several fields gives one shared copy here; Unity's
			// default serializer copies each such reference by value, so its clone gets separate
			// copies.
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; ++i) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			// Dictionaries are deep-copied into the clone here; Unity does not serialize
			// dictionaries, so its clone keeps whatever its own construction gave.
			if (v is IDictionary d)
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) nd[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				return nd;
			}
			if (v is IList l && t.IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in l) nl.Add(CloneValue(e, map));
				return nl;
			}
			// An object of a class without [Serializable] is shared with the clone here; Unity
			// does not serialize such a field, so its clone keeps the value its own construction
			// gave.
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[v] = n;
			for (Type s = t; s != null && s != typeof(object); s = s.BaseType)
			{
				foreach (FieldInfo f in s.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) if (Serialized(f)) f.SetValue(n, CloneValue(f.GetValue(v), map));
			}
			return n;
		}

		// Destroy --------------------------------------------------------
		internal static void DestroyLater(Object o, float t) { sDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (o._Destroyed) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = new List<GameObject>();
				Walk(g, tree.Add);
				foreach (GameObject x in tree)
				{
					if (!x.activeInHierarchy) continue;
					foreach (Behaviour b in x._Components.OfType<Behaviour>()) if (b._Awoken && b._Enabled) Call(b, "OnDisable", null, false);
				}
				foreach (GameObject x in tree)
					foreach (Behaviour b in x._Components.OfType<Behaviour>()) if (b._Awoken) Call(b, "OnDestroy", null, false);
				if (g.transform._Parent != null) g.transform._Parent._Children.Remove(g.transform);
				g.transform._Parent = null;
				foreach (GameObject x in tree)
				{
					x._Destroyed = true;
					foreach (Component c in x._Components) Forget(c);
					sObjects.Remove(x);
				}
			}
			else if (o is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses and
				// logs an error instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b._Awoken)
				{
					if (b._Enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null, false);
					Call(b, "OnDestroy", null, false);
				}
				c.gameObject._Components.Remove(c);
				Forget(c);
			}
			else o._Destroyed = true;
		}
		static void Forget(Component c)
		{
			c._Destroyed = true;
			if (c is Behaviour b) sBehaviours.Remove(b);
			if (c is MonoBehaviour mb) { sInvokes.RemoveAll(i => i._Owner == (object)mb); StopCoroutines(mb, null); }
		}

		// Coroutines -----------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { _Owner = owner };
			c._Stack.Push(routine);
			sCoroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in sCoroutines) if (c._Owner == (object)owner && (routine == null || c._Stack.Contains(routine))) c._Done = true;
		}
		static bool Waiting(Coroutine c, bool endOfFrame)
		{
			object w = c._Wait;
			if (w is WaitForEndOfFrame) return !endOfFrame;
			if (endOfFrame) return true;
			if (w is WaitForSeconds ws) return Time.time < c._Until;
			if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup < c._Until;
			if (w is CustomYieldInstruction cy) return cy.keepWaiting;
			if (w is Coroutine other) return !other._Done;
			if (w is AsyncOperation op) return !op.isDone;
			return false;
		}
		static void Advance(Coroutine c)
		{
			while (!c._Done)
			{
				if (c._Stack.Count == 0) { c._Done = true; return; }
				IEnumerator e = c._Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c._Done = true; return; }
				if (!more) { c._Stack.Pop(); continue; }
				object w = e.Current;
				if (w is IEnumerator nested && !(w is CustomYieldInstruction)) { c._Stack.Push(nested); continue; }
				c._Wait = w;
				if (w is WaitForSeconds ws) c._Until = Time.time + ws._Seconds;
				if (w is WaitForSecondsRealtime wr) c._Until = Time.realtimeSinceStartup + wr.waitTime;
				return;
			}
		}
		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c._Done) continue;
				if (c._Owner._Destroyed || !c._Owner.gameObject.activeInHierarchy) { c._Done = true; continue; }
				if (Waiting(c, endOfFrame)) continue;
				c._Wait = null;
				Advance(c);
			}
			sCoroutines.RemoveAll(c => c._Done);
		}

		// Frame ----------------------------------------------------------
		/// <summary>Builds the first scene by name, as the player does at launch.</summary>
		public static void LoadFirstScene(string name) { Load(name); }

		/// <summary>One frame of dt seconds (before the time scale).</summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			foreach (Behaviour b in sBehaviours.ToArray())
			{
				if (!b._Started && b._Awoken && b.isActiveAndEnabled && !b._Destroyed) { b._Started = true; Call(b, "Start", null, false); }
			}
			Each("Update");
			BeforeCoroutines?.Invoke();
			// Physics steps once per frame, after Update, and no FixedUpdate message is ever sent;
			// Unity steps physics at a fixed rate before Update and calls FixedUpdate on each
			// step.
			Physics.Step();
			foreach (InvokeTimer i in sInvokes.ToArray())
			{
				if (!sInvokes.Contains(i) || Time.time < i._Time) continue;
				if (i._Repeat > 0f) i._Time += i._Repeat; else sInvokes.Remove(i);
				Call(i._Owner, i._Method, null, false);
			}
			// A coroutine started during this frame's Start or Update that yielded null is resumed
			// again in this pass; in Unity, a yield of null waits for the next frame.
			TickCoroutines(false);
			Each("LateUpdate");
			TickCoroutines(true);
			foreach (var kv in sDestroys.ToArray())
			{
				if (kv.Value > Time.time) continue;
				sDestroys.Remove(kv);
				if (kv.Key) DestroyNow(kv.Key);
			}
			if (sPendingLoad != null && sPendingLoad.allowSceneActivation)
			{
				AsyncOperation op = sPendingLoad;
				sPendingLoad = null;
				Load(op._Scene);
				op._Done = true;
			}
		}
		static void Each(string message)
		{
			foreach (Behaviour b in sBehaviours.ToArray())
			{
				if (b._Started && !b._Destroyed && b.isActiveAndEnabled) Call(b, message, null, false);
			}
		}

		static void Load(string name)
		{
			foreach (GameObject g in sObjects.ToArray())
			{
				if (!g._Destroyed && g.transform._Parent == null && g._Scene != null && g._Scene != sDontDestroyScene) DestroyNow(g);
			}
			// All pending timed destroys are dropped here, including those of objects kept through
			// the load; in Unity, those objects are still destroyed when their time comes.
			sDestroys.Clear();
			SceneData scene = new SceneData { _Name = name, _Handle = ++sSceneCount };
			sActiveScene = scene;
			sLoading = true;
			try { SceneBuilder?.Invoke(name); }
			finally { sLoading = false; }
			foreach (GameObject g in sObjects.ToArray())
			{
				if (g.transform._Parent == null && g._Scene == scene && g.activeInHierarchy) Walk(g, x => { foreach (Behaviour b in x._Components.OfType<Behaviour>().ToArray()) Wake(b); });
			}
			SceneManagement.SceneManager.RaiseLoaded(new SceneManagement.Scene(scene));
		}
	}
}
