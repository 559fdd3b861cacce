// Stand-in for UnityEngine.SceneManagement.Scene: a handle on a loaded scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		Engine.SceneData _Data;
		internal Scene(Engine.SceneData data) { _Data = data; }

		public string name { get { return _Data == null ? "" : _Data._Name; } }
		/// <summary>
		/// Any scene held here counts as loaded, unlike Unity, where a valid scene can still be
		/// loading.
		/// </summary>
		public bool isLoaded { get { return _Data != null; } }
		public int handle { get { return _Data == null ? 0 : _Data._Handle; } }
		public bool IsValid() { return _Data != null; }
		public GameObject[] GetRootGameObjects() { Engine.SceneData d = _Data; return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(Engine.AllSceneObjects(), g => g.transform.parent == null && g._Scene == d)); }
		public override bool Equals(object o) { return o is Scene s && s._Data == _Data; }
		public override int GetHashCode() { return handle; }
		public static bool operator ==(Scene a, Scene b) { return a._Data == b._Data; }
		public static bool operator !=(Scene a, Scene b) { return a._Data != b._Data; }
	}
}
