/*
 * Character creation scene. OnGameStart fills the name fields and avatar indices from the scenario
 * variables. The arrow handlers step the model and material indices with wraparound and apply them
 * to the avatar's appearance setter. OnStartClick writes names, pronoun, avatar, tutorial choice
 * and the optional extra field back into the same variables, then fades to the next scene. The
 * avatar number labels are refreshed every update from the current indices.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2PlayerCreateLogic : Headliner.CMSceneLogic {
		public InputField _txtFirstName;
		public InputField _txtLastName;
		public Toggle _chkEnableTutorial;
		public Toggle _chkSexMale;
		public Toggle _chkSexFemale;
		public Toggle _chkPronounMale;
		public Toggle _chkPronounFemale;
		public Toggle _chkPronounThey;
		public InputField _txtDoNotFill;
		/// <summary>
		/// Text the extra field held at start, after any localization; an entry only counts if it
		/// differs from this.
		/// </summary>
		protected string _txtDoNotFillBase;
		
		public Button _btnStart;
		
		[Header("Player Avatar")]
		public Camera _PlayerAvatarCamera;
		public GameObject _PlayerAvatar;
		/// <summary>
		/// Both counts are reread from the appearance setter on each avatar change.
		/// </summary>
		public int _PlayerMaterialsCount = 1;
		protected int _PlayerMaterialCurrent;
		protected int _PlayerModelsCount = 1;
		protected int _PlayerModelCurrent;
		public Text _txtAvatarModelNum;
		public Text _txtAvatarMaterialNum;


		protected CMHeadlinerEp2ScenarioVars _Vars;



		public override void Start() {
			base.Start();
			_IsReady = true;
		}

		public override void OnGameStart() {
			base.OnGameStart ();

			_Vars = CMHeadlinerEp2ScenarioProgress.Get ().Vars;
			
			_txtFirstName.text = _Vars._PlayerFirstName;
			_txtLastName.text = _Vars._PlayerLastName;

			if (_txtDoNotFill) {
				if (CLocalizer.sInstance && CLocalizer.sInstance._LocalizationEnabled) {
					// With localization on, the field's initial text is replaced by its localized
					// line before it is recorded as the base.
					_txtDoNotFill.text = CLocalizer.GetLine ("uiPlayerCreate", _txtDoNotFill.text);
				}
				_txtDoNotFillBase = _txtDoNotFill.text;
			}

			// Saved indices are taken as they are and only wrapped into range once an arrow
			// handler calls PlayerAvatarChanged.
			_PlayerModelCurrent = _Vars._PlayerAvatarModel;
			_PlayerMaterialCurrent = _Vars._PlayerAvatarMaterial;
			// Square aspect for the avatar preview camera.
			_PlayerAvatarCamera.aspect = 1f;
		}

		public override void OnGameUpdate() {
			base.OnGameUpdate();

			if (_txtAvatarModelNum) {
				_txtAvatarModelNum.text = _PlayerModelCurrent.ToString();
			}
			if (_txtAvatarMaterialNum) {
				_txtAvatarMaterialNum.text = _PlayerMaterialCurrent.ToString();
			}
		}


		/// <summary>
		/// Wraps each index at either end, so with 3 models index -1 becomes 2 and index 3 becomes
		/// 0, then applies both to the avatar.
		/// </summary>
		protected void PlayerAvatarChanged() {
			_PlayerMaterialsCount = _PlayerAvatar.GetComponent<CMHeadlinerEp2_PlayerAppearanceSetter> ()._Materials.Count;
			_PlayerModelsCount = _PlayerAvatar.GetComponent<CMHeadlinerEp2_PlayerAppearanceSetter> ()._Models.Count;

			if (_PlayerModelCurrent < 0) {
				_PlayerModelCurrent = _PlayerModelsCount - 1;
			}
			if (_PlayerModelCurrent > _PlayerModelsCount - 1) {
				_PlayerModelCurrent = 0;
			}
			if (_PlayerMaterialCurrent < 0) {
				_PlayerMaterialCurrent = _PlayerMaterialsCount - 1;
			}
			if (_PlayerMaterialCurrent > _PlayerMaterialsCount - 1) {
				_PlayerMaterialCurrent = 0;
			}

			_PlayerAvatar.GetComponent<CMHeadlinerEp2_PlayerAppearanceSetter> ().ChangeAppearance (_PlayerModelCurrent, _PlayerMaterialCurrent);
		}


		public void OnModelLeft() {
			--_PlayerModelCurrent;
			PlayerAvatarChanged ();
		}

		public void OnModelRight() {
			++_PlayerModelCurrent;
			PlayerAvatarChanged ();
		}

		public void OnTextureLeft() {
			--_PlayerMaterialCurrent;
			PlayerAvatarChanged ();
		}

		public void OnTextureRight() {
			++_PlayerMaterialCurrent;
			PlayerAvatarChanged ();
		}






		public void OnStartClick() {
			// Both names are required; if either is empty, the click does nothing.
			if (string.IsNullOrEmpty (_txtFirstName.text) || string.IsNullOrEmpty (_txtLastName.text)) {
				return;
			}
			_Vars._PlayerFirstName = _txtFirstName.text;
			_Vars._PlayerLastName = _txtLastName.text;
			// Male wins over female, and anything else, including the "they" toggle or no toggle,
			// gives They.
			_Vars._PlayerPronoun = _chkPronounMale.isOn ? EPronoun.He : (_chkPronounFemale.isOn ? EPronoun.She : EPronoun.They);

			// Flagged only when the text differs from its base and is not blank after trimming;
			// otherwise the flag is cleared and the stored text is left as it was.
			if (_txtDoNotFill && _txtDoNotFill.text != _txtDoNotFillBase && !string.IsNullOrEmpty (_txtDoNotFill.text.Trim ())) {
				_Vars._PlayerDoNotFilled = true;
				_Vars._PlayerDoNotFilledText = _txtDoNotFill.text;
			} else {
				_Vars._PlayerDoNotFilled = false;
			}

			_Vars._PlayerAvatarModel = _PlayerModelCurrent;
			_Vars._PlayerAvatarMaterial = _PlayerMaterialCurrent;
			_Vars._EnableTutorial = _chkEnableTutorial.isOn;
			// Disabled before the fade, so repeated clicks cannot start another transition.
			_btnStart.interactable = false;
			K.Log.Msg("Starting new game for " + _Vars._PlayerFirstName + " " + _Vars._PlayerLastName + ", , " + _Vars._PlayerPronoun + ". Avatar Model: " + _Vars._PlayerAvatarModel + ", Material: " + _Vars._PlayerAvatarMaterial);
			FadeOutAndTransitionToNext(null);
		}


		public void OnChangeFirstNameClick() {
			EventSystem.current.SetSelectedGameObject (_txtFirstName.gameObject);
		}
	}
}
