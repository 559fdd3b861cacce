/*
 * Fades a UI overlay graphic in or out through its canvas renderer's alpha. The Graphic's own
 * color alpha is first forced to 1, so the cross-fade alone decides how visible the overlay is.
 */
using UnityEngine;

namespace K
{
	public class KScreenFader : MonoBehaviour {

		public UnityEngine.UI.Graphic	_OverlayPanel;
		public float 					_FadeDuration = 1.0f;

		public void FadeToBlack()
		{
			_OverlayPanel.color = new Color(_OverlayPanel.color.r, _OverlayPanel.color.g, _OverlayPanel.color.b, 1.0f);

			// Starting from alpha 0 makes the fade always begin fully clear, whatever alpha an
			// earlier fade left.
			_OverlayPanel.canvasRenderer.SetAlpha(0.0f);
			_OverlayPanel.CrossFadeAlpha(1.0f, _FadeDuration, false);
		}
		public void FadeToBlack(float inDuration)
		{
			// The duration is stored on the component, so later calls without an argument reuse
			// it.
			_FadeDuration = inDuration;
			FadeToBlack();
		}

		public void FadeFromBlack()
		{
			_OverlayPanel.color = new Color(_OverlayPanel.color.r, _OverlayPanel.color.g, _OverlayPanel.color.b,1.0f);
			
			_OverlayPanel.canvasRenderer.SetAlpha(1.0f);
			_OverlayPanel.CrossFadeAlpha (0.0f, _FadeDuration, false);
		}

		public void FadeFromBlack(float inDuration)
		{
			_FadeDuration = inDuration;
			FadeFromBlack();
		}
	}
};
