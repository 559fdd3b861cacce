/*
 * Ramps the weight of a PostProcessVolume on this object toward _MaxWeight or _MinWeight when
 * FadeIn or FadeOut is called, stopping at the bound it passes. It fades in on Start if
 * _FadeInOnStart is set.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace K.Mono
{
	public class KPostProcessingWeightFader : MonoBehaviour
	{
		public bool						_FadeInOnStart = true;
		public float					_FadeDuration = 1.0f;
		public float					_MaxWeight = 1.0f;
		public float					_MinWeight = 0.0f;

		protected PostProcessVolume		_myPostFX = null;
		protected float					_FadeTimer = -1;
		protected float					_FadeDirection = 0;


		public void FadeIn()
		{
			_FadeDirection = 1.0f;
		}

		public void FadeOut()
		{
			_FadeDirection = -1.0f;
		}

		// Update is called once per frame
		void Update()
		{
			// The volume is looked up in Start. Without a PostProcessVolume, Update does nothing.
			if (_myPostFX == null)
			{
				return;
			}

			if (_FadeDirection != 0.0f)
			{
				// The weight changes by 1/_FadeDuration per second, whatever the gap between the
				// bounds. With _FadeDuration 2, going from 0 to 1 takes 2 s, while going from 0.2
				// to 0.8 takes 1.2 s.
				_myPostFX.weight += (Time.deltaTime / _FadeDuration) * _FadeDirection;
				// A weight starting outside the range snaps to a bound on the first step. For
				// example, fading in from 0 with _MinWeight 0.2 gives about 0.01, which is at or
				// below 0.2, so the weight is set to 0.2 and the fade stops there.
				if (_myPostFX.weight <= _MinWeight)
				{
					_myPostFX.weight = _MinWeight;
					_FadeDirection = 0;
				}
				else if (_myPostFX.weight >= _MaxWeight)
				{
					_myPostFX.weight = _MaxWeight;
					_FadeDirection = 0;
				}

			}
		}

		// Use this for initialization
		void Start()
		{
			_myPostFX = GetComponent<PostProcessVolume>();
			if (_FadeInOnStart)
			{
				FadeIn();
			}
		}
	}

}
