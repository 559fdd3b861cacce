// Stand-in for UnityEngine.AudioListener: the ears; the master volume is held.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
