// Stand-in for UnityEngine.Matrix4x4: only a transform's rotation and scale, applied to vectors.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		internal Quaternion _Rotation;
		internal Vector3 _Scale;
		public Vector3 MultiplyVector(Vector3 v) { return _Rotation * Vector3.Scale(v, _Scale); }
	}
}
