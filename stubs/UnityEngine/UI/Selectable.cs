// Stand-in for UnityEngine.UI.Selectable: interactable (also off under a CanvasGroup that is not), and
// selected by the EventSystem when the pointer goes down on it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		public virtual bool IsInteractable() { return interactable && CanvasGroup.Allow(transform, g => g.interactable); }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}
	}
}
