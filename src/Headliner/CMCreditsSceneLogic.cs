/*
 * Runs the credits scene. On game start it copies the credits text asset into a UI Text, and each
 * update moves that text upward by _CreditsScrollSpeed times the scene time delta. The return
 * handler fades to the next scene.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Headliner
{
	public class CMCreditsSceneLogic : CMSceneLogic {

		[Header("Credits")]
		public float _CreditsScrollSpeed = 10;
		public TextAsset _CreditsSource;
		public Text _CreditsText;
		
		[Header("Debug Mode Hack")]
		public bool _EnableDebugModeHack = true;
		protected int _DebugModeHackSequence = 0;

		private bool _IsExiting;

		// Use this for initialization
		override public void Start () {
			base.Start ();
			_IsReady = true;
		}

		override public void OnGameStart()
		{
			base.OnGameStart ();
			
			if(_CreditsText && _CreditsSource)
			{
				_CreditsText.text = _CreditsSource.text;
				
				// If the asset's text comes back empty, the raw bytes are decoded with the
				// platform default encoding instead.
				if(_CreditsText.text == string.Empty
				   || _CreditsText.text == null)
				{
					_CreditsText.text = Encoding.Default.GetString(_CreditsSource.bytes);
				}

				K.Log.Msg("Credits Loaded: "+_CreditsSource.text);
			}
		}
		
		override public void OnGameUpdate()
		{
			base.OnGameUpdate ();
			
			if(_CreditsText)
			{
				Vector3 creditsPos = _CreditsText.transform.position;
				
				creditsPos.y += _CreditsScrollSpeed * SceneTimeDelta;

				_CreditsText.transform.position = creditsPos;
			}

			if(_EnableDebugModeHack)
			{
			}
		}
		
		public void OnReturnToMainMenuClick()
		{
			if(_IsExiting)
			{
				return;
			}
			
			// Later clicks during the fade return early, so only one transition starts.
			_IsExiting = true;

			FadeOutAndTransitionToNext(null);
		}
	}
}
