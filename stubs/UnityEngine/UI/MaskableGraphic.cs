// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that a mask could clip (no masks here).
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic { }
}
