// Stand-in for UnityEngine.Mesh: a name only; nothing is drawn.
namespace UnityEngine
{
	public class Mesh : Object { }
}
