/*
 * On enable, after an optional delay, selects the first direct child of the panel that is active
 * and holds an interactable, enabled Button. This gives keyboard and controller users a starting
 * selection. In pointer mode no selection is made.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Headliner
{
	public class FungusMenuDialog_SelectFirstAvailableButton : MonoBehaviour
	{
		public GameObject _ButtonPanel;
		public float _DelayInSec = 0f;
		private void OnEnable()
		{
			if (Inputter.IsPointerMode())
				return;
			// Invoke finds the method by its name string, so renaming DoTheThing breaks this
			// without a compile error.
			Invoke(("DoTheThing"), _DelayInSec);
		}
		public void DoTheThing()
		{
			foreach (Transform aTransform in _ButtonPanel.transform)
			{
				if (aTransform.gameObject && aTransform.gameObject.activeInHierarchy)
				{
					Button aButton = aTransform.gameObject.GetComponent<Button>();
					if (aButton && aButton.interactable && aButton.isActiveAndEnabled)
					{
						EventSystem.current.SetSelectedGameObject(aButton.gameObject);
						return;
					}
				}
			}
		}
	}

}
