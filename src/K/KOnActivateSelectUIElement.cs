/*
 * Each time the object is enabled, selects _TargetObject in the current EventSystem after
 * _DelayInSec seconds. When _OnlyInNonPointerMode is set and Inputter reports pointer mode,
 * nothing is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Headliner;

namespace K
{
	public class KOnActivateSelectUIElement : MonoBehaviour
	{
		public GameObject					_TargetObject;
		public float						_DelayInSec = 0.0f;
		public bool							_OnlyInNonPointerMode = true;

		// Use this for initialization
		void OnEnable()
		{
			// Invoke finds the method by name, so this string must match DoTheThing's name.
			Invoke("DoTheThing", _DelayInSec);
		}

		protected void DoTheThing()
		{
			if(_OnlyInNonPointerMode && Inputter.IsPointerMode())
			{
				return;
			}

			EventSystem.current.SetSelectedGameObject(_TargetObject);
		}
	}
}
