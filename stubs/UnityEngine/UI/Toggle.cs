// Stand-in for UnityEngine.UI.Toggle: isOn, flipped by a click or a Submit; a change raises onValueChanged.
// In a ToggleGroup, turning one on turns the others off, and the last one on stays on unless the group
// allows switching off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool _IsOn;

		public ToggleGroup group { get; set; }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn { get { return _IsOn; } set { Set(value); } }

		void Set(bool value)
		{
			if (_IsOn == value) return;
			bool grouped = group != null && group.isActiveAndEnabled && IsActive();
			if (grouped && !value && !group.allowSwitchOff && !group.AnyOtherOn(this)) return;
			_IsOn = value;
			if (grouped && value) group.NotifyToggleOn(this);
			onValueChanged.Invoke(_IsOn);
		}
		void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}
}
