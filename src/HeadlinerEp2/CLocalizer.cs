/*
 * Loads one translation table at a time from a per-language CSV asset and answers lookups by
 * object name and key. Awake registers the single static instance, reads the saved language from
 * config and loads its table; ChangeLanguage validates, saves and reloads. English needs no table:
 * loading leaves the data null and GetLine returns the key unchanged. Lookups lower-case and trim
 * both names and strip a "(clone)" suffix from the object name. When an entry has a second
 * variant, the player's pronoun picks one of three variants.
 */
using Headliner;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace HeadlinerEp2
{
	//========================================================
	// NOTE: We're assuming that only a single Localizer exists! All tables are merged together into a single one!
	//========================================================
	public class CLocalizer : SerializedMonoBehaviour
	{
		/// <summary>
		/// When false, IsEnglish reports true whatever language is set; GetLine does not read this
		/// flag.
		/// </summary>
		public bool _LocalizationEnabled = true;
		public string _CurrentLanguage = "english";
		[OdinSerialize]
		public Dictionary<string, TextAsset> _LanguageFiles;

		//========================================================
		// Private data:
		//========================================================
		protected Dictionary<string, Dictionary<string, CObjectEntry>> _LanguageData;
		/// <summary>
		/// Set at the start of every load, even for English or a failed load, so IsReady means a
		/// load ran, not that a table exists.
		/// </summary>
		protected bool _HasLoaded = false;

		public static CLocalizer sInstance = null;

		public string CurrentLanguage {
			get {
				if (!string.IsNullOrEmpty(_CurrentLanguage))
					return _CurrentLanguage;
				return "english";
			}
		}
		
		//========================================================
		public bool IsEnglish()
		{
			return string.IsNullOrEmpty(_CurrentLanguage) || _CurrentLanguage == "english" || !_LocalizationEnabled;
		}
		
		//========================================================
		public List<string> GetLanguageList()
		{
			List<string> oLangs = new List<string>();

			// English is always first, followed by the configured languages in the dictionary's
			// enumeration order.
			oLangs.Add("english");

			foreach (string lang in _LanguageFiles.Keys)
				oLangs.Add(lang);

			return oLangs;
		}
		
		//========================================================
		public string GetHumanReadableLanguageName(string inLang)
		{
			if (string.IsNullOrEmpty(inLang))
				return string.Empty;

			string lang = inLang.ToLower();
			switch (lang)
			{
				case "english":			return "English";
				case "french":			return "French (Français)";
				case "japanese":		return "Japanese (日本語)";				
				case "chinese":			return "Chinese (中文)";
				case "korean":			return "Korean (한국어)";
			}

			Debug.LogError("Clocalizer::GetHumanReadableLanguageName() - Unknown lang: [" + inLang + "]");
			return inLang;
		}

		//========================================================
		public virtual void Awake()
		{
			// A second localizer destroys its own object at once, keeping the first instance and
			// its table.
			if (sInstance != null)
			{
				DestroyImmediate(this.gameObject);
				return;
			}
			sInstance = this;

			// The inspector value is passed as the default for the saved config setting.
			_CurrentLanguage = Headliner.Globals.sCfg.GetStr("GAME.Language", _CurrentLanguage);
			LoadLanguageFile();
		}

		//========================================================
		public void ChangeLanguage(string inLanguage)
		{
			string lang = inLanguage.ToLower().Trim();
			// English is accepted without a file; any other name must be a key of _LanguageFiles
			// once lower-cased and trimmed.
			if (lang != "english" && !_LanguageFiles.ContainsKey(lang))
			{
				Debug.LogError("CLocalizer: trying to change language, but it doesn't exist: " + inLanguage);
				return;
			}

			// The raw argument is stored and saved; LoadLanguageFile then lower-cases and trims
			// the in-memory copy.
			_CurrentLanguage = inLanguage;
			Headliner.Globals.sCfg.SetStr("GAME.Language", _CurrentLanguage);
			Headliner.Globals.sCfg.Save();
			
			LoadLanguageFile();
		}

		//========================================================
		public static bool RequireHyphenationJpn()
		{
			if (sInstance == null)
				return false;

			// Reads CurrentLanguage, so an empty setting counts as English and yields false.
			if (sInstance.CurrentLanguage == "japanese" ||
				sInstance.CurrentLanguage == "korean" ||
				sInstance.CurrentLanguage == "chinese" ||
				sInstance.CurrentLanguage == "chinese_simplified")
			{
				return true;
			}

			return false;
		}

		//========================================================
		public static string GetLine(string inObjectName, string inKey)
		{
			if (sInstance == null || !sInstance._HasLoaded)
			{
				Debug.LogError("CLocalizer: Trying to Get line but the data isn't loaded (" + inObjectName + " : " + inKey + ")");
				return inKey; // We're not ready yet, return the original string for testing!
			}

			// Null data is the normal English state, so no error is logged here.
			if (sInstance._LanguageData == null || sInstance._LanguageData.Count == 0)
			{
				return inKey;
			}

			if (string.IsNullOrEmpty(inObjectName))
			{
				inObjectName = string.Empty;
			}
			else
			{
				inObjectName = inObjectName.ToLower().Trim();
				// Example: "Dronno(Clone)" becomes "dronno" after lower-casing and cutting at
				// "(clone)".
				if (inObjectName.EndsWith("(clone)"))
					inObjectName = inObjectName.Substring(0, inObjectName.IndexOf("(clone)"));
			}

			if (!sInstance._LanguageData.ContainsKey(inObjectName))
			{
				Debug.LogError("CLoalizer::GetLine, ObjectName doesn't exist: " + inObjectName + " : " + inKey);
				return inKey;
			}
			
			// Normalised the same way as keys in LoadLanguageFile, so case, outer spaces and
			// carriage returns don't affect matching.
			string key = inKey.ToLower().Trim().Replace("\r", string.Empty);
			Dictionary<string, CObjectEntry> objectEntries = sInstance._LanguageData[inObjectName];
			if (!objectEntries.ContainsKey(key))
			{
				Debug.LogError("CLoalizer::GetLine, Key doesn't exist: " + inObjectName + " : " + inKey);
				return inKey;
			}

			CObjectEntry entry = objectEntries[key];
			// An empty second variant marks a line without pronoun forms; scenario state is needed
			// only past this point.
			if (string.IsNullOrEmpty(entry._Value1))
				return entry._Value0;

			CMHeadlinerEp2ScenarioVars vars = null;
			if (CMScenarioProgress.sInstance)
				vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;

			if (vars == null)
			{
				Debug.LogError("CLoalizer::GetLine, Trying to get gender-dependent translation but ScenaroVars aren't initted: " + inObjectName + " : " + inKey);
				return entry._Value0;
			}

			EPronoun pronoun = vars._PlayerPronoun;

			// He or any other value gives _Value0, She gives _Value1, They gives _Value2.
			switch (pronoun)
			{
				case EPronoun.He:
					return entry._Value0;
				case EPronoun.She:
					return entry._Value1;
				case EPronoun.They:
					return entry._Value2;
			}
			return entry._Value0;
		}
		
		//========================================================
		protected void LoadLanguageFile()
		{
			// Marked loaded and data cleared first, so English and every failed path below leave
			// GetLine returning keys.
			_HasLoaded = true;
			_LanguageData = null;
			_CurrentLanguage = _CurrentLanguage.ToLower().Trim();
			if (string.IsNullOrEmpty(_CurrentLanguage) || _CurrentLanguage == "english")
			{
				return;
			}

			string names = string.Empty;
			foreach (KeyValuePair<string, TextAsset> kvp in sInstance._LanguageFiles)
			{
				names += kvp.Key + "; ";
			}
			Debug.Log("CLocalizer got languages: " + names);

			// A missing or null asset resets the language to English in memory only; the saved
			// config keeps the old value.
			if (!_LanguageFiles.ContainsKey(_CurrentLanguage))
			{
				Debug.LogError("CLocalizer set to current language " + _CurrentLanguage + ", but that language is not defined. Defaulting to English.");
				_CurrentLanguage = "english";
				return;
			}

			if (_LanguageFiles[_CurrentLanguage] == null)
			{
				Debug.LogError("CLocalizer set to current language " + _CurrentLanguage + ", but no language file is defined. Defaulting to English.");
				_CurrentLanguage = "english";
				return;
			}

			_LanguageData = new Dictionary<string, Dictionary<string, CObjectEntry>>();

			K.CCsvLoader csv = new K.CCsvLoader();
			// Rows are read by the columns ObjecName, Key, Value0, Value1 and Value2; the
			// dictionary indexer throws if one is missing.
			csv.LoadFromText(_LanguageFiles[_CurrentLanguage].text);

			int valid_entry_count = 0;
			foreach (Dictionary<string, string> row in csv._Data)
			{
				string objName = row["ObjecName"].ToLower().Trim();
				string key = row["Key"].ToLower().Trim().Replace("\r", string.Empty);
				string value0 = row["Value0"];
				string value1 = row["Value1"];
				string value2 = row["Value2"];

				// Was null?
				if (string.IsNullOrEmpty(objName))
					objName = string.Empty;

				Dictionary<string, CObjectEntry> objectEntries;
				if (_LanguageData.ContainsKey(objName))
				{
					objectEntries = _LanguageData[objName];
				}
				else
				{
					objectEntries = new Dictionary<string, CObjectEntry>();
					_LanguageData.Add(objName, objectEntries);
				}

				// The first row for an object and key wins; later duplicates are logged and not
				// counted.
				if (objectEntries.ContainsKey(key))
				{
					Debug.LogError("CLocalizer: Duplicate key for object [" + objName + "], key [" + key + "], skipping...");
					continue;
				}

				objectEntries.Add(key, new CObjectEntry(value0, value1, value2));
				valid_entry_count++;
			}

			Debug.Log("CLocalizer Loaded [" + _CurrentLanguage + "] with " + valid_entry_count + " lines :D");
		}

		//========================================================
		public virtual void OnDestroy()
		{
			// Only the registered instance clears the static, so destroying a rejected duplicate
			// leaves the live one registered.
			if (sInstance == this)
				sInstance = null;
		}

		public static bool IsReady() { return (sInstance != null) && sInstance._HasLoaded; }
		public static CLocalizer Get() { return sInstance; }

		//========================================================
		[System.Serializable]
		public class CObjectEntry
		{
			public CObjectEntry(string inValue0, string inValue1, string inValue2)
			{
				_Value0 = inValue0;
				_Value1 = inValue1;
				_Value2 = inValue2;
			}

			public string _Value0;
			public string _Value1;
			public string _Value2;
		}
	}
}
