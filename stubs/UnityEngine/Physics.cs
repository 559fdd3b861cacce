// Stand-in for UnityEngine.Physics: queries against colliders' world bounds (a ray/box slab test), and
// the per-frame step the engine runs after Update (Engine.Step calls Step): rigidbodies move, and a body
// falling onto the top of a solid (non-trigger) collider stops there, resting on it; each
// overlapping pair of live colliders with a trigger among them gets OnTriggerEnter/Stay/Exit (Exit too
// when one is disabled, deactivated or destroyed), except colliders of one object, of an object and
// its child, or of one Rigidbody; and the collider under the mouse (first hit of
// Camera.main.ScreenPointToRay(Input.mousePosition)) gets OnMouseEnter/Over/Exit, and with mouse button
// 0 OnMouseDown/Drag/Up/UpAsButton. Messages go to each collider's own GameObject by SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers { get; set; } = true;

		static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();
		static Collider sMouseOver;
		static Collider sMousePressed;

		static Collider[] Live() { Collider.sAll.RemoveAll(c => c._Destroyed); return Collider.sAll.Where(c => c.Live).ToArray(); }
		static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
			if (!c.isTrigger) return true;
			return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
		}

		// Queries --------------------------------------------------------
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		/// <summary>Every hit, nearest first; of two at the same distance, the collider made later comes first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Enumerable.Reverse(Live()))
			{
				if (!Passes(c, layerMask, queryTriggerInteraction)) continue;
				if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance) hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Live().Where(c => Passes(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// The frame's step ----------------------------------------------
		internal static void Step()
		{
			MoveBodies();
			Triggers();
			Mouse();
		}

		static void MoveBodies()
		{
			float dt = Time.deltaTime;
			Rigidbody.sAll.RemoveAll(b => b._Destroyed);
			foreach (Rigidbody rb in Rigidbody.sAll.ToArray())
			{
				GameObject g = rb.gameObject;
				if (!g.activeInHierarchy || rb.isKinematic || (g.GetComponent<AI.NavMeshAgent>() is AI.NavMeshAgent a && a.isActiveAndEnabled)) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				g.transform.position += rb.velocity * dt;
				if (rb.velocity.y < 0f) Land(rb, rb.velocity.y * dt);
				if (rb.angularVelocity != Vector3.zero) g.transform.Rotate(rb.angularVelocity * (Mathf.Rad2Deg * dt));
			}
		}

		/// <summary>A body one of whose colliders fell by inDrop this frame from a solid collider's top to below it is set on that top, and stops.</summary>
		static void Land(Rigidbody inBody, float inDrop)
		{
			Collider[] live = Live();
			float lift = 0f;
			foreach (Collider own in live.Where(c => c.attachedRigidbody == inBody))
			{
				Bounds b = own.bounds;
				foreach (Collider solid in live.Where(c => !c.isTrigger && c.attachedRigidbody != inBody))
				{
					Bounds s = solid.bounds;
					bool over = b.min.x < s.max.x && b.max.x > s.min.x && b.min.z < s.max.z && b.max.z > s.min.z;
					if (over && b.min.y < s.max.y && b.min.y - inDrop >= s.max.y - 0.01f) lift = Mathf.Max(lift, s.max.y - b.min.y);
				}
			}
			if (lift <= 0f) return;
			inBody.transform.position += new Vector3(0f, lift, 0f);
			inBody.velocity = Vector3.zero;
		}

		static void Triggers()
		{
			Collider[] live = Live();
			Bounds[] bounds = live.Select(c => c.bounds).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Length; ++i)
			{
				for (int j = i + 1; j < live.Length; ++j)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (!bounds[i].Intersects(bounds[j]) || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					Rigidbody body = a.attachedRigidbody;
					if (body != null && body == b.attachedRigidbody) continue;
					now.Add((a, b));
				}
			}
			foreach (var p in sTouching.ToArray())
			{
				if (now.Contains(p)) continue;
				sTouching.Remove(p);
				Send(p.Item1, p.Item2, "OnTriggerExit");
			}
			foreach (var p in now)
			{
				if (!p.Item1.Live || !p.Item2.Live) continue;
				Send(p.Item1, p.Item2, sTouching.Add(p) ? "OnTriggerEnter" : "OnTriggerStay");
			}
		}
		static void Send(Collider a, Collider b, string message)
		{
			if (!a._Destroyed && a.gameObject.activeInHierarchy) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (!b._Destroyed && b.gameObject.activeInHierarchy) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		static void Mouse()
		{
			Camera cam = Camera.main;
			Collider over = null;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane)) over = hit.collider;
			if (sMouseOver != null && !sMouseOver.Live) sMouseOver = null;
			if (over != sMouseOver)
			{
				if (sMouseOver != null) MouseMessage(sMouseOver, "OnMouseExit");
				sMouseOver = over;
				if (over != null) MouseMessage(over, "OnMouseEnter");
			}
			if (over != null) MouseMessage(over, "OnMouseOver");
			if (sMousePressed != null && !sMousePressed.Live) sMousePressed = null;
			if (Input.GetMouseButtonDown(0) && over != null) { sMousePressed = over; MouseMessage(over, "OnMouseDown"); }
			else if (sMousePressed != null && Input.GetMouseButton(0)) MouseMessage(sMousePressed, "OnMouseDrag");
			if (sMousePressed != null && !Input.GetMouseButton(0))
			{
				Collider pressed = sMousePressed;
				sMousePressed = null;
				MouseMessage(pressed, "OnMouseUp");
				if (pressed == over) MouseMessage(pressed, "OnMouseUpAsButton");
			}
		}
		static void MouseMessage(Collider c, string message) { if (c.Live) c.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver); }
	}
}
