/*
 * Starts a play session. Awake replaces any existing scenario info and progress with fresh copies
 * of the build's prefabs, kept alive across scene loads. After a short frame delay, Update either
 * restores the chosen save slot or starts a new game, then loads the matching scene.
 */
using Headliner;
using K;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2GameBuildInfo : CGameBuildInfo { }

	//========================================================
	public class CMHeadlinerEp2GameLoader : MonoBehaviour
	{
		public CSaveGameMan _SaveGameMan = null;

		public string _NewGameSceneName = "Street";
		public string _NewGameSkipIntroSceneName = "PlayerCreate";
		public string _LoadSaveSceneName = "BossOffice";
		/// <summary>
		/// Static, so it outlives scene changes; Update clears it after use, and a later start
		/// becomes a new game unless it is set again.
		/// </summary>
		public static CSaveGameMan.CSlotInfo _SaveSlotToLoad = null;

		/// <summary>
		/// Update returns early while this counts down; with 3, it acts on its fourth call.
		/// </summary>
		public int _FrameDelay = 3;

		//========================================================
		private void Awake()
		{
			if (CGameBuildInfo.sInstance == null)
			{
				Log.Error("CMHeadlinerEp2GameLoader awaking, but no CGameBuildInfo exists, ack!");
				return;
			}
			CGameBuildInfo gameInfo = CGameBuildInfo.sInstance;

			// Clear in case it exists already:
			CMScenarioInfo.DestroyScenarioInfoAndProgress();

			// Prepare ScenarioProgressInfo:
			GameObject scenarioInfoGO = Instantiate<GameObject>(gameInfo._ScenarioInfoPrefab.gameObject);
			scenarioInfoGO.name = "ScenarioInfo";

			GameObject scenarioProgressGo = Instantiate<GameObject>(gameInfo._ScenarioInfoProgressPrefab.gameObject);
			scenarioProgressGo.name = "ScenarioProgress";
			// Progress is parented under info, and both survive scene loads.
			scenarioProgressGo.transform.parent = scenarioInfoGO.transform;

			DontDestroyOnLoad(scenarioInfoGO);
			DontDestroyOnLoad(scenarioProgressGo);
		}

		//========================================================
		private void Update()
		{
			if (_FrameDelay > 0)
			{
				_FrameDelay--;
				return;
			}

			string sceneToGoTo = string.Empty;
			if (_SaveGameMan != null && _SaveSlotToLoad != null)
			{
				Log.Msg("Headliner Game Loader: Restoring Save Slot!");
				_SaveGameMan.LoadGameFromSlot(_SaveSlotToLoad);
				// After the slot loads, vars run their post-load step and all progress is logged
				// before _LoadSaveSceneName is loaded.
				CMHeadlinerEp2ScenarioProgress.Get().Vars.OnLoadedFromSaveData();
				CMHeadlinerEp2ScenarioProgress.Get().LogAllProgressState();
				sceneToGoTo = _LoadSaveSceneName;
			}
			else
			{
				CMHeadlinerEp2ScenarioProgress.Get().Vars.OnStartNewGame();
				CMShopDataState shopData = CMHeadlinerEp2ScenarioProgress.Get().GetComponent<CMShopDataState>();
				if (shopData)
				{
					shopData.OnStartNewGame();
				}

				// The intro is skipped if either the config flag or the scenario info setting asks
				// for it.
				if (Headliner.Globals.sCfg.GetBool("GAME.SkipGameIntro", false) || CMHeadlinerEp2ScenarioInfo.Get()._SkipGameIntro)
				{
					Log.Msg("Headliner Game Loader: Starting Fresh, skipping game intro!");
					sceneToGoTo = _NewGameSkipIntroSceneName;
				}
				else
				{
					Log.Msg("Headliner Game Loader: Starting Fresh!");
					sceneToGoTo = _NewGameSceneName;
				}
			}

			_SaveSlotToLoad = null;
			CSceneLoader.LoadScene(sceneToGoTo);
		}
	}
}
