// Stand-in for UnityEngine.AI.NavMeshAgent: there is no mesh; each frame (its own Update) the agent walks
// straight toward its destination at speed * deltaTime and stops within stoppingDistance of it, facing
// where it goes when updateRotation. A destination outside the scene's walkable area (NavMesh) is its
// nearest point in it. It is on the mesh whenever it is enabled on an active object.
// Disabling it, Warp and ResetPath drop the path. A path is computed at once, or pathTime seconds after
// SetDestination when the host sets that: pending till then, and the agent waits.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		[System.NonSerialized] bool _HasPath;
		[System.NonSerialized] Vector3 _Destination;
		[System.NonSerialized] float _PathReady;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		/// <summary>Host: seconds a path takes to compute (0: at once).</summary>
		public float pathTime { get; set; }
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		public bool hasPath { get { return _HasPath; } }
		public bool pathPending { get { return _HasPath && Time.time < _PathReady; } }
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		/// <summary>Straight-line distance left to the destination; 0 without a path.</summary>
		public float remainingDistance { get { return _HasPath ? Vector3.Distance(transform.position, _Destination) : 0f; } }
		public Vector3 destination { get { return _HasPath ? _Destination : transform.position; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			_Destination = NavMesh.ClosestWalkable(target);
			_HasPath = true;
			_PathReady = Time.time + pathTime;
			return true;
		}
		public void ResetPath() { _HasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

		void Update()
		{
			if (!_HasPath || isStopped || pathPending) { velocity = Vector3.zero; return; }
			Vector3 pos = transform.position;
			Vector3 to = _Destination - pos;
			float left = to.magnitude - stoppingDistance;
			float dt = Time.deltaTime;
			if (left <= 0f || dt <= 0f) { velocity = Vector3.zero; return; }
			Vector3 dir = to / to.magnitude;
			Vector3 step = dir * Mathf.Min(speed * dt, left);
			transform.position = pos + step;
			velocity = step / dt;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
		void OnDisable() { ResetPath(); }
	}
}
