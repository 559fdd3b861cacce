// Stand-in for UnityEngine.SkinnedMeshRenderer: holds its mesh; nothing is drawn.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}
}
