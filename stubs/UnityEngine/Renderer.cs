// Stand-in for UnityEngine.Renderer: holds its values; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, material returns the shared material itself rather than a copy, and materials
	/// returns the held array rather than a copy.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] _Materials = new Material[0];
		public Material sharedMaterial { get { return _Materials.Length > 0 ? _Materials[0] : null; } set { if (_Materials.Length == 0) _Materials = new Material[1]; _Materials[0] = value; } }
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { return _Materials; } set { _Materials = value ?? new Material[0]; } }
	}
}
