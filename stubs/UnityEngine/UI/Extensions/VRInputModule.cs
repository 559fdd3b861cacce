// Stand-in for UnityEngine.UI.Extensions.VRInputModule: the VR cursor's position, and its enter, exit and
// submit on the object under it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class VRInputModule : MonoBehaviour
	{
		public static Vector3 cursorPosition { get; set; }

		static PointerEventData Data() { return new PointerEventData(EventSystem.current) { position = cursorPosition }; }
		public static void PointerSubmit(GameObject obj) { ExecuteEvents.Execute(obj, Data(), ExecuteEvents.submitHandler); }
		public static void PointerEnter(GameObject obj) { ExecuteEvents.ExecuteHierarchy(obj, Data(), ExecuteEvents.pointerEnterHandler); }
		public static void PointerExit(GameObject obj) { ExecuteEvents.ExecuteHierarchy(obj, Data(), ExecuteEvents.pointerExitHandler); }
	}
}
