// Stand-in for UnityEngine.UI.Dropdown: options and the chosen index (value); a change raises
// onValueChanged and shows the option's text in captionText. The list is never opened.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		int _Value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public Text captionText { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public int value
		{
			get { return _Value; }
			set
			{
				if (options.Count == 0) return;
				value = Mathf.Clamp(value, 0, options.Count - 1);
				if (value == _Value) return;
				_Value = value;
				RefreshShownValue();
				onValueChanged.Invoke(value);
			}
		}

		public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); _Value = 0; RefreshShownValue(); }
		/// <summary>
		/// Only the caption's text is set in this stub, while Unity's Dropdown also puts the chosen
		/// option's image in its caption image.
		/// </summary>
		public void RefreshShownValue() { if (captionText != null) captionText.text = _Value < options.Count ? options[_Value].text : ""; }
	}
}
