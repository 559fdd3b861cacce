// Stand-in for UnityEngine.UI.Extensions.ColorPicker.ColorChangedEvent: the colour picker's change event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions.ColorPicker
{
	[Serializable]
	public class ColorChangedEvent : UnityEvent<Color> { }
}
