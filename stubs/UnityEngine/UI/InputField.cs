// Stand-in for UnityEngine.UI.InputField: text (a change raises onValueChanged and shows in textComponent);
// selecting it focuses it, and the end of an edit (deselection) raises onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, ISelectHandler, IDeselectHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		string _Text = "";
		[NonSerialized] bool _Focused;

		public Text textComponent { get; set; }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public bool isFocused { get { return _Focused; } }
		public string text
		{
			get { return _Text; }
			set
			{
				value = value ?? "";
				if (_Text == value) return;
				_Text = value;
				if (textComponent != null) textComponent.text = value;
				onValueChanged.Invoke(value);
			}
		}

		internal void Focus() { if (IsActive() && IsInteractable()) _Focused = true; }
		internal void EndEdit() { if (!_Focused) return; _Focused = false; onEndEdit.Invoke(_Text); }
		public virtual void OnSelect(BaseEventData eventData) { Focus(); }
		public virtual void OnDeselect(BaseEventData eventData) { EndEdit(); }
	}
}
