// Stand-in for UnityEngine.UI.Image: a sprite shown on the UI.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
