/*
 * Fades a CanvasGroup on the same object in from fully transparent when it starts, holds it, and
 * fades it out when FadeOut or FadeOutAndDestroy is called, destroying the object at the end if
 * _DestroyAfterFadeOut is set. The group is interactable only once the fade-in completes. The
 * fades use unscaled time, so they still run while Time.timeScale is zero.
 */
using UnityEngine;

namespace K.GUI
{
	public class KCanvasUIFadeInAndOut : MonoBehaviour
	{

		protected enum EState
		{
			FadeIn,
			Hold,
			FadeOut,
		}
		protected CanvasGroup _myCanvasGroup;
		
		public float _FadeTime = 1.0f;
		public bool _DestroyAfterFadeOut = true;

		protected EState _State = EState.FadeIn;

		// Use this for initialization
		private void Start()
		{
			_myCanvasGroup = GetComponent<CanvasGroup>();
			_myCanvasGroup.alpha = 0.0f;
			_myCanvasGroup.interactable = false;

			FadeIn();
		}

		public void FadeOutAndDestroy()
		{
			_State = EState.FadeOut;
			_DestroyAfterFadeOut = true;
		}

		public void FadeOut()
		{
			_State = EState.FadeOut;
		}
		public void FadeIn()
		{
			_State = EState.FadeIn;
		}

		// Update is called once per frame
		public void Update()
		{
			if (_State == EState.FadeIn)
			{
				// Alpha changes at 1/_FadeTime per second. For example, with _FadeTime 0.5 it
				// rises by 2 per second and reaches 1 after 0.5 s.
				_myCanvasGroup.alpha += Time.unscaledDeltaTime * 1.0f / _FadeTime;
				if (_myCanvasGroup.alpha >= 1.0f)
				{
					_State = EState.Hold;
					_myCanvasGroup.interactable = true;
					_myCanvasGroup.alpha = 1.0f;
				}
			}
			else if (_State == EState.FadeOut)
			{
				_myCanvasGroup.interactable = false;
				_myCanvasGroup.alpha -= Time.unscaledDeltaTime * 1.0f / _FadeTime;
				if (_myCanvasGroup.alpha <= 0.0f)
				{
					_myCanvasGroup.alpha = 0.0f;
					// When the object is not destroyed, the state stays FadeOut and alpha is
					// re-clamped to 0 every frame until FadeIn is called.
					if (_DestroyAfterFadeOut)
					{
						GameObject.Destroy(gameObject);
					}
				}
			}

		}
	}
}
