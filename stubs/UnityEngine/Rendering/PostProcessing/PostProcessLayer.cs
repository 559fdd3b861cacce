// Stand-in for the post-processing package's camera layer: holds its values; nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }

		public LayerMask volumeLayer { get; set; } = -1;
		public Antialiasing antialiasingMode { get; set; }
		public FastApproximateAntialiasing fastApproximateAntialiasing { get; set; } = new FastApproximateAntialiasing();
	}
}
