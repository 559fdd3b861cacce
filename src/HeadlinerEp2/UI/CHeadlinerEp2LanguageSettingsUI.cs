/*
 * Lets the player cycle through the localizer's languages in settings, applying a new choice only
 * when the settings close. When localization is off, Start hides the panel and disables
 * everything. Otherwise it finds the current language case-insensitively and shows its readable
 * name. ChangeLanguage only moves a wrapping index; OnSettingsClosed switches the language,
 * optionally reloads the active scene, and saves the config.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Headliner;

namespace HeadlinerEp2.UI
{
	public class CHeadlinerEp2LanguageSettingsUI : MonoBehaviour
	{
		public GameObject			_LanguagePanel;
		public Text					_txtLanguageLabel;

		public bool					_RebootSceneAfterChange = true;

		protected List<string>		_Languages = new List<string>();
		protected int				_CurrentLanguageIndex = -1;
		/// <summary>
		/// Kept from Start, so closing the settings with no net change neither switches the
		/// language nor reloads the scene.
		/// </summary>
		protected int				_StartingLanguageIndex = -1;

		protected bool				_IsEnabled = true;

		// Use this for initialization
		void Start()
		{
			CLocalizer loc = CLocalizer.Get();
			if(loc == null || loc._LocalizationEnabled == false) {
				if (_LanguagePanel)
					_LanguagePanel.SetActive(false);

				_IsEnabled = false;
				return;
			}

			_Languages = loc.GetLanguageList();
			//Find current language index
			for(int i = 0; i < _Languages.Count; i++)
				if(loc.CurrentLanguage.ToLower() == _Languages[i].ToLower()) {
					_CurrentLanguageIndex = i;
					_StartingLanguageIndex = i;
					break;
				}

			if(_CurrentLanguageIndex == -1) {
				Debug.LogError("CLanguageSettingsUIMisterManagerMan: Current Language Index is -1, what?");
				return;
			}

			UpdateLanguageLabel();
		}
		
		protected void UpdateLanguageLabel()
		{
			if(_CurrentLanguageIndex == -1) {
				_txtLanguageLabel.text = string.Empty;
				return;
			}
			
			_txtLanguageLabel.text = CLocalizer.sInstance.GetHumanReadableLanguageName(_Languages[_CurrentLanguageIndex]);
		}


		public void OnDestroy()
		{
		}

		public void ChangeLanguage(bool inForward)
		{
			if(_IsEnabled == false) return;

			if (inForward == true)
			{
				// Wraps around: stepping forward from the last language returns to index 0, and
				// stepping back from 0 goes to the last.
				_CurrentLanguageIndex++;
				if (_CurrentLanguageIndex >= _Languages.Count)
				{
					_CurrentLanguageIndex = 0;
				}
			}
			else
			{
				_CurrentLanguageIndex--;
				if (_CurrentLanguageIndex < 0)
				{
					_CurrentLanguageIndex = _Languages.Count - 1;
				}
			}

			UpdateLanguageLabel();
		}

		public void OnSettingsClosed()
		{
			if(_IsEnabled == false) return;

			if(_CurrentLanguageIndex != _StartingLanguageIndex) {
				CLocalizer.Get().ChangeLanguage(_Languages[_CurrentLanguageIndex]);
				
				//RELOAD THE SCENE
				if(_RebootSceneAfterChange) 
					SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}

			// The config is saved on every close while enabled, whether or not the language
			// changed.
			Globals.sCfg.Save();
		}
	}
}
