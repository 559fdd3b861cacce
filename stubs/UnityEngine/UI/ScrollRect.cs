// Stand-in for UnityEngine.UI.ScrollRect: its content and the vertical scroll position (0 bottom, 1 top);
// the content is not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		float _Vertical = 1f;

		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get { return _Vertical; } set { _Vertical = Mathf.Clamp01(value); } }
	}
}
