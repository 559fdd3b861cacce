// Stand-in for Fungus's WriterAudio: the typing beeps of a Writer; it plays nothing (enabled is all it has).
using UnityEngine;

namespace Fungus
{
	public class WriterAudio : MonoBehaviour
	{
	}
}
