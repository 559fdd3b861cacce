// Stand-in for UnityEngine.UI.Slider: value kept between minValue and maxValue (whole when wholeNumbers);
// a change raises onValueChanged, also when a new range moves it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float _Value;
		float _MinValue;
		float _MaxValue = 1f;
		bool _WholeNumbers;

		public RectTransform fillRect { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return _MinValue; } set { _MinValue = value; Set(_Value); } }
		public float maxValue { get { return _MaxValue; } set { _MaxValue = value; Set(_Value); } }
		public bool wholeNumbers { get { return _WholeNumbers; } set { _WholeNumbers = value; Set(_Value); } }
		public float value { get { return _WholeNumbers ? Mathf.Round(_Value) : _Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, _MinValue, _MaxValue);
			if (_WholeNumbers) v = Mathf.Round(v);
			if (v == _Value) return;
			_Value = v;
			onValueChanged.Invoke(v);
		}
	}
}
