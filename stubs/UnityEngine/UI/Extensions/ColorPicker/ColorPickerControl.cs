// Stand-in for UnityEngine.UI.Extensions.ColorPicker.ColorPickerControl: the picked colour; a change (the
// player's pick is a set of CurrentColor) raises onValueChanged.
namespace UnityEngine.UI.Extensions.ColorPicker
{
	public class ColorPickerControl : MonoBehaviour
	{
		Color _CurrentColor = Color.white;

		public ColorChangedEvent onValueChanged { get; set; } = new ColorChangedEvent();
		public Color CurrentColor
		{
			get { return _CurrentColor; }
			set
			{
				if (_CurrentColor == value) return;
				_CurrentColor = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
