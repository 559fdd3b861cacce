// Stand-in for UnityEngine.EventSystems.PointerEventData: a pointer event (the host's click).
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public int clickCount { get; set; }
	}
}
