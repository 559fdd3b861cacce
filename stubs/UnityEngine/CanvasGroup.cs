// Stand-in for UnityEngine.CanvasGroup: alpha, interactable and blocksRaycasts for everything under it,
// up to a group that ignores its parent groups.
using System;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		/// <summary>True unless an enabled group on t or above it (up to one that ignores its parents) says no.</summary>
		internal static bool Allow(Transform t, Func<CanvasGroup, bool> allows)
		{
			for (; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!allows(g)) return false;
					stop |= g.ignoreParentGroups;
				}
				if (stop) break;
			}
			return true;
		}
		/// <summary>The product of the enabled groups' alphas on t and above it.</summary>
		internal static float Alpha(Transform t)
		{
			float a = 1f;
			for (; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (g.enabled) { a *= g.alpha; stop |= g.ignoreParentGroups; }
				if (stop) break;
			}
			return a;
		}
	}
}
