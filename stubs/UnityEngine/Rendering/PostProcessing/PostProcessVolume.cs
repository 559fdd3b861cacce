// Stand-in for the post-processing package's volume: holds its values; nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessVolume : MonoBehaviour
	{
		public float weight { get; set; } = 1f;
	}
}
