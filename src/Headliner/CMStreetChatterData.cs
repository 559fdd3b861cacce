/*
 * Loads street chatter from CSV, downloaded from a URL or read from a bundled text asset, and
 * turns each row into an entry with lower-cased filters and a list of dialogue variants. Start
 * only fills the CSV loader. Update waits until the loader reports ready, converts the rows once
 * and then sets _IsReady so the conversion doesn't repeat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{

	public class CMStreetChatterData : CMScenarioDataBase
	{
		[Header("Loading")]
		public TextAsset			_SourceAsset;
		public string				_SourceCSVURL;
		protected K.CCsvLoader		_CSV = new K.CCsvLoader();
		public List<CStreetChatterEntry>	_Data = new List<CStreetChatterEntry>();
		public bool					_OverrideFromURL = true;

		/// <summary>
		/// When the URL override is on and a URL is set, the bundled asset is used only if the
		/// download fails.
		/// </summary>
		IEnumerator Start()
		{
			if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
			{
				K.Log.Msg("CMStreetChatterData loading from CSV URL: " + _SourceCSVURL);
				WWW www = new WWW(_SourceCSVURL);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
					_CSV.LoadFromText(www.text);
				else
					K.Log.Error("CMStreetChatterData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
			}
			// Also runs when no URL is used at all, not only after a failed download.
			if (!_CSV.IsReady && _SourceAsset != null)
			{
				K.Log.Msg("CMStreetChatterData loading from CSV Asset " + _SourceAsset.name);
				_CSV.LoadFromText(_SourceAsset.text);
			}
		}


		void Update()
		{
			if (!_IsReady && _CSV != null && _CSV.IsReady)
			{
				// Advances only on rows with a blank _ID, so the third blank row gets chatter_2
				// whatever its position.
				int index = 0;
				foreach (Dictionary<string, string> line in _CSV._Data)
				{
					CStreetChatterEntry entry = new CStreetChatterEntry();
					// Each column read by name must exist, since the dictionary indexer throws on
					// a missing key.
					entry._ID = line["_ID"].ToLower();

					if (string.IsNullOrEmpty(entry._ID))
					{
						entry._ID = "chatter_" + index.ToString();
						index++;
					}

					// Accepts "1" or "true" in any case; anything else is false.
					entry._MustShow = line["_MustShow"] == "1" || line["_MustShow"].ToLower() == "true";
					entry._Group = line["_Group"].ToLower();
					entry._Type = line["_Type"].ToLower();
					entry._Day = line["_Day"].ToLower();
					entry._Location = line["_Location"].ToLower();

					int varIndex = 0;
					// Reads _Variant0Dialog, _Variant1Dialog and so on, stopping at the first
					// missing or empty one, so a gap hides every later variant.
					while (true)
					{
						if (line.ContainsKey("_Variant" + varIndex.ToString() + "Dialog") && !string.IsNullOrEmpty(line["_Variant" + varIndex.ToString() + "Dialog"]))
						{
							CStreetChatterEntry.CVariant variant = new CStreetChatterEntry.CVariant();
							variant._ReqScript = line["_Variant" + varIndex.ToString() + "Req"];
							// Each line break in the cell starts a new dialogue line.
							variant._Dialogue = line["_Variant" + varIndex.ToString() + "Dialog"].Split('\n');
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
	public class CStreetChatterEntry
	{
		[SerializeField]
		public string			_ID;
		[SerializeField]
		public bool				_MustShow;
		[SerializeField]
		public string			_Day;	// day player must be on
		[SerializeField]
		public string			_Group;
		[SerializeField]
		public string			_Type;
		[SerializeField]
		public string			_Location;
		[SerializeField]
		public List<CVariant>	_Variants = new List<CVariant>();

		[Serializable]
		public class CVariant
		{
			[SerializeField]
			public string		_ReqScript;
			[SerializeField]
			public string[]		_Dialogue;
		}
	}
}
