/*
 * Keeps the active cutscene in a static slot. Starting makes this one current and caches the main
 * camera and its follow controller.
 */
using UnityEngine;
using K;

namespace Headliner
{
	public class CMCutscene : CMBaseBehaviour
	{
		protected static CMCutscene sCurrentCutscene = null;
	
		protected Camera _Camera = null;
		protected CMStreetCameraFollow _CameraController = null;
	
		public static CMCutscene CurrentCutscene { get {return sCurrentCutscene;} }
	
		public static bool IsCutscenePlaying()
		{
			return CurrentCutscene != null;
		}
	
		public override void OnGameStart ()
		{
			base.OnGameStart ();
			
			sCurrentCutscene = this;
			
			_Camera = Camera.main;
			_CameraController = _Camera.GetComponent<CMStreetCameraFollow>();
		}
		
		public override void OnGameDestroy ()
		{
			base.OnGameDestroy ();

			// Clears the slot only if no later cutscene has replaced this one.
			if(sCurrentCutscene == this)
			{
				sCurrentCutscene = null;
			}
		}
	}
}
