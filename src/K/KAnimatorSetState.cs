/*
 * Crossfades the Animator on this object to one configured state in Awake and another in Start,
 * skipping any name left empty. Without an Animator both steps do nothing.
 */
using UnityEngine;
using System;

namespace K
{
	public class KAnimatorSetState : MonoBehaviour
	{

		protected Animator _myAnimator;
		[Header("State to Set")]
		public string					_OnAwakeState;
		public string					_OnStartState;
		public bool						_RandomizeStarTime = false;
		[Header("Settings")]
		public float					_CrossFadeTime = 0.5f;

		void Awake()
		{
			_myAnimator = GetComponent<Animator>();
			if (_myAnimator == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(_OnAwakeState))
			{
				// Uses layer 0. With _RandomizeStarTime set, the state begins at a random
				// normalized time between 0 and 1, so several copies do not play in step.
				_myAnimator.CrossFade(_OnAwakeState, _CrossFadeTime, 0, _RandomizeStarTime ? UnityEngine.Random.Range(0.0f, 1.0f) : 0.0f);
			}
		}
		void Start()
		{
			if (_myAnimator == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(_OnStartState))
			{
				_myAnimator.CrossFade(_OnStartState, _CrossFadeTime, 0, _RandomizeStarTime ? UnityEngine.Random.Range(0.0f, 1.0f) : 0.0f);

			}
		}
	}

}
