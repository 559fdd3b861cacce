/*
 * Sends one web request to the pingster's base URL after a delay, counted in scene time or real
 * time. It then polls the request until it is done and logs an error, an unexpected body or the
 * expected response, as the pingster's log flags allow. The URL carries query parameters chosen by
 * the _Pass flags, taken from build info, scenario info and saved progress. Subclasses can add
 * more in PrepareParams. Nothing happens while _IsEnabled is off or the pingster is not ready.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Headliner;
using Sirenix.OdinInspector;

namespace Headliner
{
	public class COnActivatePingServer : MonoBehaviour
	{
		[Header("URL Settings")]
		public bool _IsEnabled = true;
		public bool _WaitForSceneLogic = true;
		public float _Delay;

		[Header("Extra Params")]
		public string _EventID = "ping";
		public bool _PassBuildName = true;
		public bool _PassScenarioVersion = true;
		public bool _PassComputerID = true;
		public bool _PassPlaythruID = true;
		public bool _PassPlayTime = true;

		protected string _Url = string.Empty;
		protected bool _HasTriggered = false;
		protected bool _HasGottenResponse = false;
		protected WWW _theWWW;
		protected CPingster _Pingster;

		// Update is called once per frame
		void Update()
		{
			if (!_IsEnabled)
				return;

			if (!CPingster.IsReadyAndEnabled())
				return;
			_Pingster = CPingster.Get();

			if (!_HasTriggered)
			{
				if (_WaitForSceneLogic)
				{
					// When waiting on scene logic, the delay does not count down until scene logic
					// is ready.
					if (!CMSceneLogic.IsReady())
						return;
					_Delay -= CMSceneLogic.Get().SceneTimeDelta;
				}
				else
				{
					_Delay -= Time.deltaTime;
				}
				// The check is strictly below zero, so a zero delay fires on the first frame with
				// positive elapsed time.
				if (_Delay < 0)
				{
					_HasTriggered = true;

					_Url = _Pingster._BaseUrl;
					_Url = PrepareURL(_Url);
					_theWWW = new WWW(_Url);
				}
			}
			else if (!_HasGottenResponse && _theWWW != null)
			{
				// The finished request is handled only once, because _HasGottenResponse stops
				// later polling.
				if (_theWWW.isDone)
				{
					_HasGottenResponse = true;

					if (!string.IsNullOrEmpty(_theWWW.error))
					{
						if (_Pingster._LogError)
							K.Log.Error("Pingster: Error: " + _theWWW.error + " [URL: " + _Url + "]");
					}
					else
					{
						// The body is trimmed before the comparison, so a trailing newline does
						// not prevent a match.
						if (_theWWW.text.Trim() != _Pingster._ExpectedResponse)
						{
							if (_Pingster._LogUnexpectedResponse)
								K.Log.Error("Pingster: Unexpected Response: " + _theWWW.text + " [URL: " + _Url + "]");
						}
						else
						{
							if (_Pingster._LogResponse)
								K.Log.Msg("Pingster: Response: " + _theWWW.text + " [URL: " + _Url + "]");
						}
					}
				}
			}
		}

		/// <summary>
		/// This hook runs after the built-in parameters are added. Dictionary.Add throws on a
		/// duplicate key, so replacing an existing key needs the indexer.
		/// </summary>
		protected virtual void PrepareParams(ref Dictionary<string, string> ioParams)
		{

		}

		protected string PrepareURL(string inUrl)
		{
			// Each parameter is added only when its flag is on and its source instance exists.
			// Otherwise it is left out of the URL.
			Dictionary<string, string> aParams = new Dictionary<string, string>();

			//do the event id
			if (!string.IsNullOrEmpty(_EventID))
			{
				aParams.Add("event_id", _EventID);
			}

			//do the build name
			if (_PassBuildName && CGameBuildInfo.sInstance != null)
			{
				aParams.Add("build_name", CGameBuildInfo.sInstance._BuildName);
			}

			//do the scen ver
			if (_PassScenarioVersion)
			{
				// The running scenario's version is used first, and the prefab on build info is
				// the fallback.
				if (CMScenarioInfo.sInstance != null)
				{
					aParams.Add("sv", CMScenarioInfo.sInstance._ScenarioVersion);
				}
				else
				{
					if (CGameBuildInfo.sInstance != null && CGameBuildInfo.sInstance._ScenarioInfoPrefab != null)
					{
						aParams.Add("sv", CGameBuildInfo.sInstance._ScenarioInfoPrefab._ScenarioVersion);
					}
				}
			}

			//do the computer id
			if (_PassComputerID && CGameBuildInfo.sInstance != null)
			{
				aParams.Add("cid", CGameBuildInfo.sInstance.ComputerID);
			}

			//SAVE STATE
			if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null)
			{
				// Playthrough ID and play time come from saved progress, so both are absent when
				// there are no progress vars.
				CMScenarioVars aVars = CMScenarioProgress.sInstance.Vars;
				if (_PassPlaythruID)
				{
					aParams.Add("s_pid", aVars._PlaythruID);
				}
				if (_PassPlayTime)
				{
					aParams.Add("s_playtime", aVars._PlayTime.ToString());
				}
			}

			PrepareParams(ref aParams);

			bool aHasParam = false;
			// The first parameter is joined with ? and the rest with &, and keys and values are
			// URL-escaped. For example, event_id=ping plus cid=7 gives base?event_id=ping&cid=7.
			foreach (KeyValuePair<string, string> aParam in aParams)
			{
				if (aHasParam)
				{
					inUrl += "&";
				}
				else
				{
					inUrl += "?";
				}
				inUrl += WWW.EscapeURL(aParam.Key) + "=" + WWW.EscapeURL(aParam.Value);
				aHasParam = true;
			}
			return inUrl;
		}
	}
}
