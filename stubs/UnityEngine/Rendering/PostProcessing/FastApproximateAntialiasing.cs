// Stand-in for the post-processing package's FXAA settings: held only.
namespace UnityEngine.Rendering.PostProcessing
{
	[System.Serializable]
	public sealed class FastApproximateAntialiasing
	{
		public bool fastMode;
	}
}
