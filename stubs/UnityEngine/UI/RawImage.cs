// Stand-in for UnityEngine.UI.RawImage: a texture on the UI with its UV rectangle.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}
}
