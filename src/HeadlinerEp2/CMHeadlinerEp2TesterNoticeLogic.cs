/*
 * Notice screen that, at game start, sets the next scene to the build's game loader scene and
 * fades there when the start button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2TesterNoticeLogic : Headliner.CMSceneLogic {
		public override void OnGameStart() {
			base.OnGameStart();

			_NextScene = Headliner.CGameBuildInfo.Get ()._GameLoaderScene;
		}

		public void OnStartButtonClick() {
			FadeOutAndTransitionToNext(null);
		}
	}
}
