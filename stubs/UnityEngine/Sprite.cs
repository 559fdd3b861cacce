// Stand-in for UnityEngine.Sprite: art is a blank placeholder with a name.
namespace UnityEngine
{
	public class Sprite : Object { }
}
