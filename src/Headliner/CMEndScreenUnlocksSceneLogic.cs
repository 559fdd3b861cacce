/*
 * Marks the unlocks screen ready on Start and fades to the next scene when continue is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner
{
	public class CMEndScreenUnlocksSceneLogic : CMSceneLogic {
		// Use this for initialization
		override public void Start () {
			base.Start ();
			
			_IsReady = true;
		}
	
		override public void OnGameStart()
		{
			base.OnGameStart ();
		}

		public void OnContinueClick()
		{
			FadeOutAndTransitionToNext(null);
		}
	}
}
