/*
 * Recolours a child slider's fill to the slider's highlighted colour while this object is
 * selected, and restores the fill's original colour on deselect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Headliner.UI
{
	public class CUISliderSelectChangeFill : MonoBehaviour, ISelectHandler, IDeselectHandler
	{
		Slider _mySlider;
		Image _myFill;

		Color _BaseColor;

		// Use this for initialization
		void Awake()
		{
			// The base colour is captured once here, so any later change to the fill's colour is
			// overwritten on deselect.
			_mySlider = gameObject.GetComponentInChildren<Slider>();

			_myFill = _mySlider.fillRect.gameObject.GetComponent<Image>();
			_BaseColor = _myFill.color;
		}

		// Update is called once per frame
		void Update()
		{

		}

		public void OnSelect(BaseEventData eventData)
		{
			_myFill.color = _mySlider.colors.highlightedColor;
		}

		public void OnDeselect(BaseEventData eventData)
		{
			_myFill.color = _BaseColor;
		}
	}
}
