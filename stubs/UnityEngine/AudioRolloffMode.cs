// Stand-in for UnityEngine.AudioRolloffMode: how a 3D sound fades with distance (held only).
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
}
