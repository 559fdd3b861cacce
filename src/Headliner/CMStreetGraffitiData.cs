/*
 * Loads graffiti definitions from CSV, from a URL or else a bundled asset, and builds one entry
 * per row with trimmed, lower-cased filters and a list of text variants. Start fills the loader,
 * and Update converts the rows once the loader is ready and then sets _IsReady.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Headliner
{
	public class CMStreetGraffitiData : CMScenarioDataBase
	{
		[Header("Loading")]
		public TextAsset							_SourceAsset;
		public string								_SourceCSVURL;
		protected K.CCsvLoader						_CSV = new K.CCsvLoader();
		public List<CStreetGraffitiEntry>			_Data = new List<CStreetGraffitiEntry>();
		public bool									_OverrideFromURL = true;

		IEnumerator Start()
		{
			// When the URL override is on and a URL is set, the bundled asset is used only if
			// the download fails.
			if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
			{
				K.Log.Msg("CMStreetGraffitiData loading from CSV URL: " + _SourceCSVURL);
				WWW www = new WWW(_SourceCSVURL);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
					_CSV.LoadFromText(www.text);
				else
					K.Log.Error("CMStreetGraffitiData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
			}
			if (!_CSV.IsReady && _SourceAsset != null)
			{
				K.Log.Msg("CMStreetGraffitiData loading from CSV Asset " + _SourceAsset.name);
				_CSV.LoadFromText(_SourceAsset.text);
			}
		}


		void Update()
		{
			if (!_IsReady && _CSV != null && _CSV.IsReady)
			{
				int index = 0;
				foreach (Dictionary<string, string> line in _CSV._Data)
				{
					CStreetGraffitiEntry entry = new CStreetGraffitiEntry();
					// The ID is lower-cased but not trimmed, so a cell of only spaces is not empty
					// and gets no generated ID.
					entry._ID = line["_ID"].ToLower();

					if (string.IsNullOrEmpty(entry._ID))
					{
						entry._ID = "graffiti_" + index.ToString();
						index++;
					}

					// Accepts "1" or "true" in any case; anything else is false.
					entry._MustShow = line["_MustShow"] == "1" || line["_MustShow"].ToLower() == "true";
					entry._Group = line["_Group"].ToLower().Trim();
					// The template is lower-cased but untrimmed, and the required script is
					// trimmed but keeps its case.
					entry._Template = line["_Template"].ToLower();
					entry._Day = line["_Day"].ToLower().Trim();
					entry._Location = line["_Location"].ToLower().Trim();
					entry._ReqScript = line["_ReqScript"].Trim();

					int varIndex = 0;
					// Reads _Variant0Text, _Variant1Text and so on until the first missing or
					// empty cell.
					while (true)
					{
						if (line.ContainsKey("_Variant" + varIndex.ToString() + "Text") && !string.IsNullOrEmpty(line["_Variant" + varIndex.ToString() + "Text"]))
						{
							CStreetGraffitiEntry.CVariant variant = new CStreetGraffitiEntry.CVariant();
							// The text is stored as-is, line breaks included.
							variant._Text = line["_Variant" + varIndex.ToString() + "Text"];
							entry._Variants.Add(variant);
						}
						else
						{
							break;
						}

						varIndex++;
					}

					_Data.Add(entry);
				}

				_IsReady = true;
			}
		}
	}

	[Serializable]
	public class CStreetGraffitiEntry
	{
		[SerializeField]
		public string			_ID;
		[SerializeField]
		public bool				_MustShow;
		[SerializeField]
		public string			_Day;			// day player must be on
		[SerializeField]
		public string			_ReqScript;		// must be met to draw
		[SerializeField]
		public string			_Group;			// what "group" to use; can only draw one from each group
		[SerializeField]
		public string			_Template;		// what prefab to use for this graffiti
		[SerializeField]
		public string			_Location;		// what "location" script is required to spawn the graff
		[SerializeField]
		public List<CVariant>	_Variants = new List<CVariant>();

		[Serializable]
		public class CVariant
		{
			[SerializeField]
			public string		_Text;
		}
	}
}
