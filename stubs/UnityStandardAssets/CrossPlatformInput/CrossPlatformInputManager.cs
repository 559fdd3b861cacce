// Stand-in for Standard Assets' CrossPlatformInputManager: the mouse position is Input's.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static Vector3 mousePosition { get { return Input.mousePosition; } }
	}
}
