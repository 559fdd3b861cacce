// Stand-in for UnityEngine.MeshRenderer: holds its values; nothing is drawn.
namespace UnityEngine
{
	public class MeshRenderer : Renderer { }
}
