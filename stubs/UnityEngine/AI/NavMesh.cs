// Stand-in for UnityEngine.AI.NavMesh, the scene's baked navigation data: no mesh, only its walkable area,
// a box that the scene's builder sets (not Unity's API; a scene's baked data would hold it). It belongs to
// the scene that was active when it was set, so each scene loaded starts without one: agents walk anywhere.
namespace UnityEngine.AI
{
	public static class NavMesh
	{
		static Bounds sArea;
		static Engine.SceneData sScene;

		/// <summary>The active scene's walkable area.</summary>
		public static void SetWalkableArea(Bounds inArea) { sArea = inArea; sScene = Engine.sActiveScene; }

		/// <summary>The walkable point nearest p: p itself in a scene without a walkable area.</summary>
		internal static Vector3 ClosestWalkable(Vector3 p) { return sScene == Engine.sActiveScene ? sArea.ClosestPoint(p) : p; }
	}
}
