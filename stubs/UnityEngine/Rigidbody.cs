// Stand-in for UnityEngine.Rigidbody: a body that is not kinematic moves by its velocity each frame,
// falling by Physics.gravity when useGravity; falling onto the top of a solid collider, it stops there
// (Physics); no other contact stops it. An object with a enabled NavMeshAgent is moved by its agent instead.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		/// <summary>Every body made; Physics moves the live ones and forgets the destroyed.</summary>
		internal static System.Collections.Generic.List<Rigidbody> sAll = new System.Collections.Generic.List<Rigidbody>();

		public Rigidbody() { sAll.Add(this); }

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}
}
