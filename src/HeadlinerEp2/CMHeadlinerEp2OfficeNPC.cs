/*
 * Starts an office character's animation: at game start it cross-fades its Animator into the state
 * named by _StartAnimation, if both are set.
 */
using Headliner;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeNPC : CMBaseBehaviour
	{
		protected Animator _myAnimator;
		public string _StartAnimation;


		public override void OnGameStart()
		{
			base.OnGameStart();

			_myAnimator = base.GetComponent<Animator>();
			if(_myAnimator && !string.IsNullOrEmpty(_StartAnimation))
			{
				_myAnimator.CrossFade(_StartAnimation, 0.1f);				
			}
		}

	}
}
