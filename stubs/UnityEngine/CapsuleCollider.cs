// Stand-in for UnityEngine.CapsuleCollider: tested as the box around the capsule (direction 0, 1, 2 = x, y, z).
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Bounds LocalBounds()
		{
			Vector3 size = Vector3.one * (2f * radius);
			size[direction] = Mathf.Max(height, 2f * radius);
			return new Bounds(center, size);
		}
	}
}
