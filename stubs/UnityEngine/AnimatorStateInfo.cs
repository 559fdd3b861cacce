// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator layer is in, and how far through it.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string _Name;
		internal string _Layer;

		/// <summary>True for the state's name, or for "Layer.Name" (e.g. "Base Layer.Idle").</summary>
		public bool IsName(string name) { return _Name != null && (name == _Name || name == _Layer + "." + _Name); }
		public int shortNameHash { get { return Animator.StringToHash(_Name ?? ""); } }
		/// <summary>Whole loops plus the fraction of the current one: 1 or more once a pass of the state is over.</summary>
		public float normalizedTime { get; internal set; }
		/// <summary>Seconds for one pass of the state (Animator.stateLength: there are no clips).</summary>
		public float length { get; internal set; }
	}
}
