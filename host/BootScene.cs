// The first scene: the build info (kept across loads) with its scenario prefabs, the persistent
// singletons, and the splash screens that fade in turn before the main menu.
using System.Collections.Generic;
using Headliner;
using Headliner.Newspapers;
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
			Add<CMHeadlinerEp2ScenarioInfo>(info, s =>
			{
				s._ScenarioName = "Ep2";
				s._ScenarioVersion = "1.0";
				s._ShowTopicIconsFromDay = 0;
				s._ShowTopicInfluenceFromDay = 1;
				s._OfficeTopicInfluencesEnable = true;
				s._ShowCityBiasFromDay = 1;
				s._ShowCityBiasFromPlaythruN = 0;
				s._FungusStagePrefab = FungusStagePrefab();
				s._SpeechBubblePrefab = SpeechBubblePrefab();
			});
			Add<CMNewspaperData>(info, d =>
			{
				d._SourceAsset = Data("newspapers.csv");
				foreach (string topic in new[] { "_Health", "_Alcohol", "_Nationalism", "_Police", "note" }) d._Topics.Add(new CNewspaperTopic { _ID = topic });
				foreach (string author in new[] { "evie", "evie_standin", "hugo", "marta", "editor", "reader" }) d._Authors.Add(new CNewspaperAuthor { _ID = author, _Name = author });
			});
			Add<CMNewspaperQuotasData>(info, q =>
			{
				q._Quotas.Add(new CMNewspaperQuotasData.CDayQuotaInfo { _ShowMin = 4, _ShowMax = 5, _ApproveMin = 2, _ApproveMax = 3 });
				q._Quotas.Add(new CMNewspaperQuotasData.CDayQuotaInfo { _ShowMin = 3, _ShowMax = 4, _LinkedMin = 1, _LinkedMax = 2, _ApproveMin = 2, _ApproveMax = 4 });
				q._Quotas.Add(new CMNewspaperQuotasData.CDayQuotaInfo { _ShowMin = 3, _ShowMax = 4 });
			});
			Add<CMShopData>(info)._SourceAsset = Data("shop.csv");
			Add<CMStreetChatterData>(info)._SourceAsset = Data("street_chatter.csv");
			Add<CMStreetEncounterData>(info)._SourceAsset = Data("street_encounters.csv");
			Add<CMStreetGraffitiData>(info)._SourceAsset = Data("street_graffiti.csv");
			Add<CMEndTextData>(info, e => { e._SourceAsset = Data("end_texts.csv"); e._GroupOrder = "city\njob\nlife\ndog\nepilogue"; });
			Add<CMHeadlinerEp2RadioData>(info)._SourceAsset = Data("radio.csv");
			return info;
		}

		public static GameObject ScenarioProgressPrefab()
		{
			GameObject progress = Engine.NewPrefab("ScenarioProgress");
			Add<CMHeadlinerEp2ScenarioVars>(progress)._CurrentDay = -1;
			Add<CMShopDataState>(progress);
			Add<CMNewspaperDataState>(progress);
			Add<CMEndTextDataState>(progress);
			Add<CMHeadlinerEp2RadioDataProgress>(progress);
			Add<CMStreetEncounterDataState>(progress);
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
				SetBuildFlags(b);
			});
			Add<CLocalizer>(Obj("Localizer", buildInfo), l => l._LanguageFiles = new Dictionary<string, TextAsset> { { "french", Data("lang_french.csv") } });
			Add<CTextTable>(Obj("TextTable"))._SourceAsset = Data("text_table.csv");
			Add<CMHeadlinerEp2TextPreparer>(Obj("TextPreparer"));
			Add<CMHeadlinerEp2ScriptEvaluator>(Obj("ScriptEvaluator"));
			Add<CHeadlinerEp2PersistentData>(Obj("PersistentData"));
			// The stats ping stays on this machine unless config.cfg names its server (PINGSTER.BaseUrl).
			Add<CPingster>(Obj("Pingster"), p => p._BaseUrl = "http://127.0.0.1/gameapi/headliner2/ping");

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
