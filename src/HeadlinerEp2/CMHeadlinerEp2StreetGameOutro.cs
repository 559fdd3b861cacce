/*
 * At game start it can redirect the street's next scene to the scenario's day-advance scene. It
 * then makes sure the end-game text is built and copies each configured group of it into a popper
 * object's typing text display. Keys are lower-cased before lookup, and a key with no matching
 * group is logged as an error and skipped.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
namespace HeadlinerEp2 {
	public class CMHeadlinerEp2StreetGameOutro : Headliner.CMBaseBehaviour {
		[System.Serializable]
		public class CTextPopperInfo {
			public string _Key;
			public GameObject _Popper;
		}
		public List<CTextPopperInfo> _TextPoppers;
		public bool _SkipHomeAndGoToDayAdvance = true;
		public override void OnGameStart() {
			base.OnGameStart();
			if (_SkipHomeAndGoToDayAdvance) {
				Headliner.CMStreetLogic.Get()._NextScene = Headliner.CMScenarioInfo.Get()._DayAdvanceScene;
				Headliner.CMStreetLogic.Get()._UseSceneLoader = false;
			}
			Headliner.CMEndTextDataState endTextData = Headliner.CMScenarioProgress.Get().GetComponent<Headliner.CMEndTextDataState>();
			// The text is built here if needed, so the group lookups below can find their keys.
			if (!endTextData.HasBeenBuilt) { endTextData.BuildEndGameText(); }
			K.Log.Msg("streetGameOutro setting end texts: " + endTextData._EndFullText);
			for(int i = 0; i < _TextPoppers.Count; i++) {
				string key = _TextPoppers[i]._Key.ToLower();
				GameObject popper = _TextPoppers[i]._Popper;
				if (!endTextData._EndTexts.ContainsKey(key)) {
					K.Log.Error("Game Outro building TextPopper for key " + key + " but this key is not a group in our EndGameText data!");
				} else { SetTextPopper(popper, endTextData._EndTexts[key]); }
			}
		}
		public override void OnGameUpdate() { base.OnGameUpdate(); }
		protected void SetTextPopper(GameObject inGo, string inText) {
			if (inGo) {
				K.Log.Msg("CMHeadlinerEp2StreetGameOutro: Setting " + inGo.name + " to " + inText);
				Headliner.CMTypingTextDisplay typingDisplay = inGo.GetChildComponentRecursive<Headliner.CMTypingTextDisplay>();
				// The whole text becomes a single-entry array for the display.
				if (typingDisplay) { K.Log.Msg("...done!"); typingDisplay._Text = new string[] { inText };  }
			}
		}
	}
}
