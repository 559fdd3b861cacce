// Stand-in for UnityEngine.EventSystems.BaseEventData: what a UI event hands its handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
}
