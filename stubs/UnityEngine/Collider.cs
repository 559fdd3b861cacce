// Stand-in for UnityEngine.Collider: a world-space box (its bounds) that the physics stand-in tests
// for trigger overlaps, ray hits and the mouse. Rotation is not applied; the transform's scale is.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>Every collider made (prefabs and clones too); Physics skips the inactive and forgets the destroyed.</summary>
		internal static List<Collider> sAll = new List<Collider>();

		public Collider() { sAll.Add(this); }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 s = transform.lossyScale;
				Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(local.center, s), Vector3.Scale(local.size, abs));
			}
		}

		/// <summary>The shape's box around its center, before the transform.</summary>
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
		/// <summary>Active, enabled and not destroyed: it takes part in queries and triggers.</summary>
		internal bool Live { get { return !_Destroyed && enabled && _GameObject != null && _GameObject.activeInHierarchy; } }
	}
}
