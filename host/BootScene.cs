// The first scene: the build info (kept across loads) with its scenario prefabs and the localizer,
// and the splash screens that fade in turn before the main menu.
using System.Collections.Generic;
using Headliner;
using HeadlinerEp2;
using K;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		public static GameObject ScenarioInfoPrefab()
		{
			GameObject info = Engine.NewPrefab("ScenarioInfo");
			Add<CMHeadlinerEp2ScenarioInfo>(info, s => { s._ScenarioName = "Ep2"; s._ScenarioVersion = "1.0"; });
			return info;
		}

		public static GameObject ScenarioProgressPrefab()
		{
			GameObject progress = Engine.NewPrefab("ScenarioProgress");
			Add<CMHeadlinerEp2ScenarioVars>(progress);
			Add<CMHeadlinerEp2ScenarioProgress>(progress);
			return progress;
		}

		static void Boot()
		{
			GameObject buildInfo = Obj("GameBuildInfo");
			Add<CMHeadlinerEp2GameBuildInfo>(buildInfo, b =>
			{
				b._ScenarioInfoPrefab = ScenarioInfoPrefab().GetComponent<CMHeadlinerEp2ScenarioInfo>();
				b._ScenarioInfoProgressPrefab = ScenarioProgressPrefab().GetComponent<CMHeadlinerEp2ScenarioProgress>();
			});
			Add<CLocalizer>(Obj("Localizer", buildInfo), l => l._LanguageFiles = new Dictionary<string, TextAsset>());

			GameObject canvas = Obj("SplashCanvas");
			Add<KSplashScreensFader>(canvas, f => f._NextSceneName = "MainMenu");
			GameObject list = Obj("ScreensList", canvas);
			Add<Graphic>(list);
			Add<TextMeshProUGUI>(Obj("StudioLogo", list), t => t.text = "A studio production");
			Add<TextMeshProUGUI>(Obj("EngineLogo", list), t => t.text = "Made with the engine");
			Add<Graphic>(Obj("Fader", canvas), g => g.color = Color.black);
		}
	}
}
