// Stand-in for UnityEngine.Canvas: the root of a UI; a disabled canvas shows nothing under it.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		/// <summary>Layout is not computed, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() { }
	}
}
