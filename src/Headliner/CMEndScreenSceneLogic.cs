/*
 * Drives the end screen. On game start it records completion, picks a mode, and types out a short
 * text sequence; when typing finishes, it shows the button panel for that mode. Completion data is
 * saved only while the scenario vars' _IsPlaythruCompleted flag is unset, so revisiting the scene
 * does not bump the completed-games count again. The mode comes from the GAME.EndScreenMode config
 * value, defaulting to the inspector setting, and falls back from review to share on non-Steam
 * builds. The share and review handlers open a web page from config or inspector values, then fade
 * to the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner
{
	public class CMEndScreenSceneLogic : CMSceneLogic {

		public enum EMode { None, TwitterShare, ReviewOnSteam }
	
		[Header("Stuff")]
		public 	EMode			_Mode = EMode.TwitterShare;
		
		protected const string	cLocObjName = "EndScreen";
		public string			_PreTextTextID = "T_EndScreenPreText"; //just some text about thanking the player or whatever
		public string			_ReviewOnSTeamTextID = "T_EndScreen_ReviewOnSteam";
		private CMTypingTextDisplay 	_myTextTyper = null;
		public bool 					_HideButtonsUntilDone = true;
		
		/// <summary>
		/// Filled in OnGameStart from the end-text state; it is the text typed in share mode and
		/// the body of the shared message.
		/// </summary>
		protected string				_StoryString = null; //story to share, includes an end hashtag

		public GameObject				_DefaultButtonPanel; //if neither Share nor Review are set

		[Header("Save Game")]
		public CSaveGameMan				_SaveGameMan = null;
		public bool						_SaveGameOnEnd = false;
		public bool						_EditorSaveGame = false;
		public bool						_EditorSavePersistentData = false;

		[Header("Twitter Share")]
		public string					_TwitterShareTemplateTextID = "T_EndScreen_Share_Text";
		public string					_TwitterShareURL = "https://twitter.com/intent/tweet?text=";
		public string					_TwitterShareHashtag = "#IamHeadliner2";
		public string					_ShareUnlockAchievementID = "share_your_story";
		public GameObject				_TwitterShareButtonsPanel;

		[Header("Review on Steam")]
		public GameObject				_ReviewOnSteamButtonsPanel;
	
		protected void SaveEndGameData()
		{
			bool doesActuallySaveGame = true;

			bool doesActuallySavePersistentData = true;

			CMScenarioVars vars = CMScenarioProgress.Get ().Vars;
			
			// The flag is set inside this branch, so a second pass in the same playthrough skips
			// every save step and only logs.
			if(!vars._IsPlaythruCompleted)
			{
				vars.OnEndGame();

				K.Log.Msg("Game End - Updating ScenarioVars and Persistent Data for completion!");
				
				vars._IsPlaythruCompleted = true;
				// Stored as text in the current culture's default date format.
				vars._PlaythruEndDate = System.DateTime.Now.ToString ();

				// shop data state -- get the unlocked shops and list 'em all on persistent data
				CMShopDataState shopDataState = CMScenarioProgress.Get ().GetComponent<CMShopDataState>();

				shopDataState.OnEndGame();
				
				// persistent data -- increment games completed
				if(doesActuallySavePersistentData)
				{
					CPersistentData.Get()._GamesCompleted ++;
					CPersistentData.Get().SaveData();
				}
				else
				{
					K.Log.Msg("SKIPPING Saving Persistent Data in Editor!");
				}
				
				// save game
				if(doesActuallySaveGame)
				{
					if(_SaveGameOnEnd && _SaveGameMan)
					{
						_SaveGameMan.SaveGame ();
					}
				}
				else
				{
					K.Log.Msg("SKIPPING Saving Game in Editor!");
				}
			}
			else
			{
				K.Log.Msg("Game End - ScenarioVars already makred as completed, SKIPPING Savegame and updating  Persistent Data for completion!");
			}
			
			// DEBUG SPEW
			K.Log.Msg ("#####################################\nEndgame ScenarioVars:\n"
				+ vars.GetVarsStateString());
			K.Log.Msg ("#####################################\nPersistent Data:\n"
				+ CPersistentData.Get().GetLogString(string.Empty) );
		}
		
		// Use this for initialization
		override public void Start () {
			base.Start ();
			_IsReady = true;
		
			// Panels start hidden so buttons appear only once OnTextTyperFinished runs. With
			// _HideButtonsUntilDone off, they keep their scene state.
			if(_TwitterShareButtonsPanel && _HideButtonsUntilDone)
			{
				_TwitterShareButtonsPanel.SetActive(false);
			}
			if(_ReviewOnSteamButtonsPanel && _HideButtonsUntilDone)
			{
				_ReviewOnSteamButtonsPanel.SetActive(false);
			}
			if(_DefaultButtonPanel && _HideButtonsUntilDone)
			{
				_DefaultButtonPanel.SetActive(false);
			}
		}
		
		override public void OnGameStart()
		{
			base.OnGameStart ();
		
			// Runs before the mode is chosen, so completion is recorded in every mode.
			SaveEndGameData ();

			// The lowercased inspector mode is the default, so a missing key keeps _Mode. Any
			// value outside the three cases also leaves it unchanged; example: "ReviewOnSteam "
			// becomes "reviewonsteam".
			string configMode = Globals.sCfg.GetStr("GAME.EndScreenMode", _Mode.ToString().ToLower()).ToLower().Trim();

			K.Log.Msg("EndScreen Config Mode: "+configMode);

			switch(configMode)
			{
				case "twittershare":
					_Mode = EMode.TwitterShare;
					break;
				case "reviewonsteam":
					_Mode = EMode.ReviewOnSteam;
					break;
				case "none":
					_Mode = EMode.None;
					break;
				default:
					break;
			}
			
			// Example: config asks for reviewonsteam but IsSteam() is false, so the share text and
			// share panel are used instead.
			if(_Mode == EMode.ReviewOnSteam && !CGameBuildInfo.Get ().IsSteam())
			{
				_Mode = EMode.TwitterShare;
			}
		
			CMEndTextDataState endTextState = CMScenarioProgress.Get().GetComponent<CMEndTextDataState>();

			// Builds the end text here only if nothing has built it yet.
			if(!endTextState.HasBeenBuilt)
			{
				endTextState.BuildEndGameText (false);
			}

			_StoryString = endTextState._EndFullText;
			
			K.Log.Msg("End Screen ["+_Mode.ToString ()+"] Story string: \n" + _StoryString);

			_myTextTyper = GetComponent<CMTypingTextDisplay>();
			
			string preText = CTextPreparer.Get().Prepare(CTextTable.GetOrNull(_PreTextTextID), cLocObjName);
			string reviewOnSteamText = CTextPreparer.Get().Prepare(CTextTable.GetOrNull(_ReviewOnSTeamTextID), cLocObjName);

			System.Collections.Generic.List<string> allText = new System.Collections.Generic.List<string> ();

			// The typed sequence always starts with an empty entry, then the optional pre-text,
			// then the mode's text. In mode None only the first two are typed.
			allText.Add(string.Empty);
			
			if(!string.IsNullOrEmpty(preText))
			{
				allText.Add(preText);
			}

			if(_Mode == EMode.TwitterShare)
			{
				allText.Add(_StoryString);
			}
			else if(_Mode == EMode.ReviewOnSteam)
			{
				allText.Add(reviewOnSteamText);
			}

			_myTextTyper.StartTyping(allText.ToArray());

			_myTextTyper.OnFinished += OnTextTyperFinished;
		}

		/// <summary>
		/// Hides the share and review panels, leaving the default panel as it is, then fades to the
		/// next scene.
		/// </summary>
		public void EndScreenContinueToNextScene()
		{
			if(_TwitterShareButtonsPanel)
			{
				_TwitterShareButtonsPanel.SetActive(false);
			}
			
			if(_ReviewOnSteamButtonsPanel)
			{
				_ReviewOnSteamButtonsPanel.SetActive(false);
			}
			
			FadeOutAndTransitionToNext(null);
		}
		
		public void OnShareClick()
		{
			// The achievement is unlocked on the click itself, before the page opens.
			if(!string.IsNullOrEmpty(_ShareUnlockAchievementID))
			{
				K.Log.Msg("Sharing story, unlocking achievement: "+_ShareUnlockAchievementID);

				CAchievements.UnlockAchievement(_ShareUnlockAchievementID);
			}


			string shareURL = Globals.sCfg.GetStr("GAME.TwitterShareURL", _TwitterShareURL);
			string shareHashtag = Globals.sCfg.GetStr("GAME.TwitterShareHashtag", _TwitterShareHashtag);


			string shareTemplate = CTextPreparer.Get().Prepare(CTextTable.GetOrNull(_TwitterShareTemplateTextID), cLocObjName);

			// Without a template text, the story plus the hashtag on a new line is shared. With a
			// template, its {1} placeholder takes the story and the hashtag setting is not used.
			if(string.IsNullOrEmpty(shareTemplate))
			{
				shareTemplate = _StoryString + "\n" + shareHashtag;
			}
			else
			{
				shareTemplate = shareTemplate.Replace("{1}", _StoryString);
			}

			// The whole message is URL-escaped and appended, so the base URL is expected to end at
			// the text parameter, as the default does.
			string fullShareURL = shareURL + WWW.EscapeURL(shareTemplate);

			K.Log.Msg("Share Clicked, opening "+fullShareURL);

			Application.OpenURL(fullShareURL);

			EndScreenContinueToNextScene();
		}

		public void OnReviewOnSteamClick()
		{
			string reviewWithSteamURL = CGameBuildInfo.Get()._ReviewOnSteamURL;

			// A GAME.ReviewOnSteamURL config value overrides the build info URL.
			reviewWithSteamURL = Globals.sCfg.GetStr("GAME.ReviewOnSteamURL", reviewWithSteamURL);

			Application.OpenURL(reviewWithSteamURL);
			
			EndScreenContinueToNextScene();
		}

		/// <summary>
		/// Subscribed to the typer's OnFinished; shows only the panel for the final mode, or the
		/// default panel for None.
		/// </summary>
		protected void OnTextTyperFinished()
		{
			if(_Mode == EMode.TwitterShare)
			{
				if(_TwitterShareButtonsPanel)
				{
					_TwitterShareButtonsPanel.SetActive(true);
				}
			}
			else if(_Mode == EMode.ReviewOnSteam)
			{
				if(_ReviewOnSteamButtonsPanel)
				{
					_ReviewOnSteamButtonsPanel.SetActive(true);
				}
			}
			else
			{
				if(_DefaultButtonPanel)
				{
					_DefaultButtonPanel.SetActive(true);
				}
			}
		}
	}
}
