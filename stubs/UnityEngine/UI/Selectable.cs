// Stand-in for UnityEngine.UI.Selectable: interactable (also off under a CanvasGroup that is not),
// selected by the EventSystem when the pointer goes down on it, and the automatic navigation's nearest
// active, interactable Selectable in a direction (by the objects' positions).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		public virtual bool IsInteractable() { return interactable && CanvasGroup.Allow(transform, g => g.interactable); }
		/// <summary>As uGUI scores them: the most along the direction for the least distance, ahead only.</summary>
		public Selectable FindSelectable(Vector3 dir)
		{
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable s in FindObjectsOfType<Selectable>())
			{
				if (s == this || !s.IsActive() || !s.IsInteractable()) continue;
				Vector3 to = s.transform.position - transform.position;
				float dot = Vector3.Dot(dir, to);
				if (dot <= 0f || dot / to.sqrMagnitude <= bestScore) continue;
				best = s;
				bestScore = dot / to.sqrMagnitude;
			}
			return best;
		}
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}
	}
}
