// Stand-in for Odin's SerializedMonoBehaviour: a MonoBehaviour with no fields of its own (the engine stand-in copies fields, the game saves public ones).
namespace Sirenix.OdinInspector
{
	public abstract class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
