// Stand-in for UnityEngine.Transform: the hierarchy, and plain positions (world = parent's world + local;
// rotation and scale are held, not composed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, TransformPoint and InverseTransformPoint only add or subtract position and
	/// ignore rotation and scale, and a root object's sibling index is always 0 and cannot change,
	/// rather than being its place among the scene's roots.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform _Parent;
		internal List<Transform> _Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
			set { localPosition = _Parent == null ? value : value - _Parent.position; }
		}
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return localScale; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return _Parent; } set { SetParent(value, true); } }
		public Transform root { get { return _Parent == null ? this : _Parent.root; } }
		public int childCount { get { return _Children.Count; } }
		public Transform GetChild(int index) { return _Children[index]; }
		public int GetSiblingIndex() { return _Parent == null ? 0 : _Parent._Children.IndexOf(this); }
		public void SetSiblingIndex(int index) { if (_Parent != null) { _Parent._Children.Remove(this); _Parent._Children.Insert(Mathf.Clamp(index, 0, _Parent._Children.Count), this); } }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public IEnumerator GetEnumerator() { return _Children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform other) { for (Transform t = this; t != null; t = t._Parent) if (t == other) return true; return false; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			// Nothing stops an object from being parented to its own descendant, unlike Unity,
			// which refuses that.
			if (p == (object)_Parent) return;
			Vector3 world = position;
			var before = Engine.ActivityOf(gameObject);
			Engine.SceneData scene = root.gameObject._Scene;
			if (_Parent != null) _Parent._Children.Remove(this);
			_Parent = p;
			if (p != null) p._Children.Add(this);
			else gameObject._Scene = scene;
			if (worldPositionStays) position = world;
			Engine.ActivityChanged(before);
		}
		public void DetachChildren() { foreach (Transform c in _Children.ToArray()) c.SetParent(null); }

		/// <summary>A child by name, or a path of names split by '/'.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t._Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void Translate(Vector3 v) { position += v; }
		public void Rotate(Vector3 euler) { rotation = rotation * Quaternion.Euler(euler); }
		public void LookAt(Transform target) { LookAt(target.position); }
		/// <summary>
		/// worldUp is ignored here, unlike Unity.
		/// </summary>
		public void LookAt(Vector3 target, Vector3 worldUp) { LookAt(target); }
		public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }
		public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { _Rotation = rotation, _Scale = lossyScale }; } }
		public void LookAt(Vector3 target) { Vector3 d = target - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }
		public Vector3 TransformPoint(Vector3 p) { return position + p; }
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
	}
}
