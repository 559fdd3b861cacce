// Stand-in for UnityEngine.GameObject: components, activity, tags and layers, look-ups and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _Components = new List<Component>();
		internal bool _ActiveSelf = true;
		internal Engine.SceneData _Scene;
		Transform _Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_Scene = Engine.sActiveScene;
			Engine.sObjects.Add(this);
			_Transform = new Transform();
			Attach(_Transform);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, Engine.SceneData inScene) : this(name) { _Scene = inScene; }

		void Attach(Component c) { c._GameObject = this; _Components.Add(c); }

		public Transform transform { get { return _Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored here, while Unity accepts only tags defined in the Tag Manager and
		/// rejects others.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return _ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (_Destroyed || !_ActiveSelf) return false;
				Transform p = _Transform.parent;
				return p == null ? _Scene != null : p.gameObject.activeInHierarchy;
			}
		}
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(_Transform.root.gameObject._Scene); } }
		public bool CompareTag(string inTag) { return tag == inTag; }

		public void SetActive(bool value)
		{
			if (_ActiveSelf == value) return;
			var before = Engine.ActivityOf(this);
			_ActiveSelf = value;
			Engine.ActivityChanged(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Engine.Added(c);
			return c;
		}
		internal Component AddClone(Type type)
		{
			if (type == typeof(Transform)) return _Transform;
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (c is Behaviour b) Engine.sBehaviours.Add(b);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return _Components.FirstOrDefault(c => !c._Destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return _Components.Where(c => !c._Destroyed && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return _Components.Where(c => !c._Destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && (object)component is Object o && o; }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			found.AddRange(g.GetComponents<T>());
			foreach (Transform child in g._Transform._Children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = _Transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && (object)c is Object o && o) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in _Components.ToArray())
			{
				if (c is MonoBehaviour b && !b._Destroyed) received |= Engine.Call(b, methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// The options argument is ignored, so no error is logged when nothing in the hierarchy
		/// receives the message, while Unity logs one under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in _Transform._Children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject r in Engine.AllSceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = r.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return r;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that is not defined simply finds nothing here, while Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
