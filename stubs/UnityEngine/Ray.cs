// Stand-in for UnityEngine.Ray: an origin and a normalized direction.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _Direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _Direction = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return _Direction; } set { _Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + _Direction * distance; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + _Direction; }
	}
}
