// Stand-in for the post-processing package's volume: holds its values; nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessVolume : MonoBehaviour { }
}
