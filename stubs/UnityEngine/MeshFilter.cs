// Stand-in for UnityEngine.MeshFilter: holds its mesh (mesh and sharedMesh are the same one here).
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
