/*
 * Loads street encounter definitions from CSV, trying the URL first and then the bundled asset,
 * and indexes them by group. Once the loader is ready, Update passes the rows to
 * CreateEntriesFromCSV with a callback for the dialogue columns. It then names unnamed entries,
 * files each entry under its lower-cased group and marks the data ready.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Headliner
{

	public class CMStreetEncounterData : CMScenarioDataBase
	{
		[Header("Loading")]
		public TextAsset								_SourceAsset;
		public string									_SourceCSVURL;
		protected K.CCsvLoader							_CSV = new K.CCsvLoader();
		public List<CStreetEncounterEntry>				_Data = new List<CStreetEncounterEntry>();
		public Dictionary<string,List<CStreetEncounterEntry>>	_DataByGroup = new Dictionary<string,List<CStreetEncounterEntry>>();
		public bool										_OverrideFromURL = true;

		IEnumerator Start()
		{
			// When the URL override is on and a URL is set, the bundled asset is used only as a
			// fallback when the download fails.
			if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
			{
				K.Log.Msg("CMStreetEncounterData loading from CSV URL: " + _SourceCSVURL);
				WWW www = new WWW(_SourceCSVURL);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
					_CSV.LoadFromText(www.text);
				else
					K.Log.Error("CMStreetEncounterData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
			}
			if (!_CSV.IsReady && _SourceAsset != null)
			{
				K.Log.Msg("CMStreetEncounterData loading from CSV Asset " + _SourceAsset.name);
				_CSV.LoadFromText(_SourceAsset.text);
			}
		}


		void Update()
		{
			if (!_IsReady && _CSV != null && _CSV.IsReady)
			{
				CreateEntriesFromCSV(_CSV._Data, _Data, CreateEntriesCustomCallback);

				for(int i = 0; i < _Data.Count; i++)
				{
					// Unnamed entries are named by list position, e.g. the fifth becomes entry_4.
					if (string.IsNullOrEmpty(_Data[i]._ID))
						_Data[i]._ID = "entry_" + i;

					// Keys are lower-cased, so lookups in _DataByGroup must use lower-case group
					// names.
					string group = _Data[i]._Group.ToLower();
					if (!_DataByGroup.ContainsKey(group))
						_DataByGroup.Add(group, new List<CStreetEncounterEntry>());
					_DataByGroup[group].Add(_Data[i]);
				}

				_IsReady = true;
			}
		}


		/// <summary>
		/// Claims every column starting with _Dialogue, even empty ones, and returns false for all
		/// other columns. A non-empty cell adds one dialogue split at line breaks. A cell reading
		/// null, in any case and with surrounding spaces ignored, adds a null slot, so later
		/// dialogues keep their positions.
		/// </summary>
		public bool CreateEntriesCustomCallback(CStreetEncounterEntry inEntry, string inKey, string inValue)
		{
			if (inKey.StartsWith("_Dialogue"))
			{
				if (!string.IsNullOrEmpty(inValue))
				{
					if (inEntry._Dialogues == null)
						inEntry._Dialogues = new List<string[]>();

					string[] dialogueArray = inValue.Trim().ToLower() == "null" ? null : inValue.Split('\n');
					inEntry._Dialogues.Add(dialogueArray);
				}
				return true;
			}
            return false;
		}
	}


	[Serializable]
	public class CStreetEncounterEntry
	{
		[SerializeField]
		public bool			_MustShow;
		[SerializeField]
		public int			_CoolDown;
		[SerializeField]
		public string		_ID = string.Empty;
		[SerializeField]
		public string		_Group = string.Empty;
		[SerializeField]
		public int			_Weight = 1;
		[SerializeField]
		public string		_ReqScript;
		[SerializeField]
		public string		_DayScript;
		[SerializeField]
		public string		_Template;
		[SerializeField]
		public string		_Location;
		[SerializeField]
		public List<string[]> _Dialogues = new List<string[]>();
	}


}
