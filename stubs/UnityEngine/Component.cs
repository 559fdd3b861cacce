// Stand-in for UnityEngine.Component: what every component reaches through its GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _GameObject;

		/// <summary>
		/// A destroyed component still reaches its GameObject, transform and sibling components
		/// here; in Unity, using a destroyed component throws a MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return _GameObject; } }
		public Transform transform { get { return _GameObject.transform; } }
		public override string name { get { return _GameObject.name; } set { _GameObject.name = value; } }
		public string tag { get { return _GameObject.tag; } set { _GameObject.tag = value; } }
		public bool CompareTag(string tag) { return _GameObject.tag == tag; }

		public T GetComponent<T>() { return _GameObject.GetComponent<T>(); }
		public Component GetComponent(System.Type type) { return _GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _GameObject.GetComponents<T>(); }
		public bool TryGetComponent<T>(out T component) { return _GameObject.TryGetComponent(out component); }
		public T GetComponentInChildren<T>() { return _GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _GameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { _GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { _GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { _GameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { _GameObject.BroadcastMessage(methodName, value, options); }
	}
}
