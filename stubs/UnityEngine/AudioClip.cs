// Stand-in for UnityEngine.AudioClip: a named length of sound; nothing is heard. The host makes one
// with Unity's AudioClip.Create(name, lengthSamples, channels, frequency, stream): its length is
// lengthSamples / frequency seconds (so Create("Theme", 2 * 44100, 2, 44100, false) lasts 2 s).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}
}
