// Stand-in for UnityEngine.Handheld: the device's rumble motor. There is no device here; it counts
// the calls so a test can see them.
namespace UnityEngine
{
	public static class Handheld
	{
		public static int sVibrateCount;
		public static void Vibrate() { ++sVibrateCount; }
	}
}
