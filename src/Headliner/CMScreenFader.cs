/*
 * Fades a full-screen overlay graphic to and from black by animating its CanvasRenderer alpha,
 * while the graphic's own color stays opaque. With _AutoFadeInOnStart, Awake makes the overlay
 * opaque and FadeFromBlack runs after a delay once the game starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner
{
	public class CMScreenFader : CMBaseBehaviour
	{
		public bool _AutoFadeInOnStart;
		public float _AutoFadeInOnStartDelay;
		public Graphic _OverlayPanel;
		public float _FadeDuration = 1.0f;
		public void FadeToBlack()
		{
			// The graphic's alpha is forced to 1 so the fade is carried only by the renderer
			// alpha. That alpha starts at 0 here and rises over _FadeDuration on scaled time.
			_OverlayPanel.color = new Color(_OverlayPanel.color.r, _OverlayPanel.color.g, _OverlayPanel.color.b, 1.0f);
			_OverlayPanel.canvasRenderer.SetAlpha(0.0f);
			_OverlayPanel.CrossFadeAlpha(1.0f, _FadeDuration, false);
		}

        public void FadeToBlack(float inDuration)
        {
			// The duration is stored, so later calls without one reuse it.
			_FadeDuration = inDuration;
			FadeToBlack();
        }

		public void FadeFromBlack()
		{
			_OverlayPanel.color = new Color(_OverlayPanel.color.r, _OverlayPanel.color.g, _OverlayPanel.color.b, 1.0f);
			_OverlayPanel.canvasRenderer.SetAlpha(1.0f);
			_OverlayPanel.CrossFadeAlpha(0.0f, _FadeDuration, false);
		}

		public void FadeFromBlack(float inDuration)
		{
			_FadeDuration = inDuration;
			FadeFromBlack();
		}

		public override void Awake()
		{
			base.Awake();

			if (_AutoFadeInOnStart)
			{
				_OverlayPanel.color = new Color(_OverlayPanel.color.r, _OverlayPanel.color.g, _OverlayPanel.color.b, 1.0f);
				// The overlay is opaque from the first frame, so the scene stays hidden until the
				// delayed fade-in.
				_OverlayPanel.canvasRenderer.SetAlpha(1.0f);
			}
		}

		public override void OnGameStart()
		{
			base.OnGameStart();
			if(_AutoFadeInOnStart)
			{
				// Invoke waits the delay in seconds on scaled time.
				Invoke("FadeFromBlack", _AutoFadeInOnStartDelay);
			}
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();
		}
	}
}
