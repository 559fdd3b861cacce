/*
 * Demo-end scene logic that keeps its buttons hidden until the typing display finishes, then shows
 * them. The buttons open the social and store links from build info, and Continue can open a
 * survey URL before switching to the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2DemoEndSceneLogic : Headliner.CMSceneLogic {
		[Header("Demo End")]
		public bool _OpenSurveyLink = true;
		public string _SurveyURL;

		public Graphic _ButtonsContainer;
		protected Headliner.CMTypingTextDisplay _myTyper;

		public static CMHeadlinerEp2DemoEndSceneLogic Get() {
			return (CMHeadlinerEp2DemoEndSceneLogic)Headliner.CMSceneLogic.sInstance;
		}
		
		public override void Start() {
			base.Start();
			_IsReady = true;

			_myTyper = GetComponent<Headliner.CMTypingTextDisplay>();

			// Hiding is skipped when no container is assigned.
			if (_ButtonsContainer) {
				_ButtonsContainer.gameObject.SetActive (false);
			}
			
			_myTyper.OnFinished += OnTextFinished;
		}

		public override void Update() {
			base.Update();
		}

		public void OnFollowTwitterClicked() {
			K.Log.Msg("Twitter Clicked, opening " + Headliner.CGameBuildInfo.Get()._TwitterURL);
			Application.OpenURL(Headliner.CGameBuildInfo.Get()._TwitterURL);
		}

		public void OnCheckSteamPageClicked() {
			K.Log.Msg("Steam Clicked, opening " + Headliner.CGameBuildInfo.Get()._SteamURL);
			Application.OpenURL(Headliner.CGameBuildInfo.Get()._SteamURL);
		}

		public void OnContinueClicked() {
			// The survey opens only when enabled and a URL is set; the scene switches either way.
			if (_OpenSurveyLink && !string.IsNullOrEmpty (_SurveyURL)) {
				Application.OpenURL (_SurveyURL);
			}
			SwitchToNextScene ();
		}

		public void OnTextFinished() {
			// Buttons left unassigned are tolerated, as in Start.
			if (_ButtonsContainer) {
				_ButtonsContainer.gameObject.SetActive (true);
			}
		}
	}
}
