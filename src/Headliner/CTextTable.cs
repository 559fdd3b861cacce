using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace Headliner
{
	/// <summary>
	/// I am the Text Table. I am the conduit that maps text to IDs, to minimize text embedding in scripts for very tweakable things.
	/// </summary>
	public class CTextTable : SerializedMonoBehaviour
	{
		public static CTextTable sInstance = null;

		public bool _DontDestroyOnLoad = true;

		public Dictionary<string, string> _TextTable;

		protected K.CCsvLoader _CSV = new K.CCsvLoader();

		[Header("Loading")]
		public TextAsset _SourceAsset;
		public string _SourceCSVURL;

		public bool _OverrideFromURL = true;

		protected bool _HasLoaded;

		//
		// Some static getters specific for game use
		//
		
		public static bool                  IsReady() {   return sInstance != null && sInstance._HasLoaded; }
		public static CTextTable			Get() {		return sInstance; }

		/// <summary>
		/// Gets the text and assert if not found
		/// </summary>
		public static string Get(string inID)						{
			// Lookups before the table is built log an error and hand back the key itself, so
			// callers never get null here and the raw key shows on screen.
			if (sInstance == null || !sInstance._HasLoaded)
			{   K.Log.Error("TextTable: Trying to get text but the table isn't loaded (key: " + inID + ")");
				return inID;
			}
			// Keys are stored lowercased, so lookups are case-insensitive; a null key throws here
			// rather than logging.
			if (!sInstance._TextTable.ContainsKey(inID.ToLower())) { K.Log.Error("TextTable: Key not found: " + inID + ""); return inID; }
			return sInstance._TextTable[inID.ToLower()];
		}

		/// <summary>
		/// Gets the text without erroring if not found
		/// </summary>
		public static string GetNoError(string inID)								{
			if (sInstance == null || !sInstance._HasLoaded)
			{   K.Log.Error("TextTable: Trying to get text but the table isn't loaded (key: " + inID + ")");
				return inID;
			}
			if (sInstance._TextTable.ContainsKey(inID.ToLower())) return sInstance._TextTable[inID.ToLower()];
			else return inID;
		}

		/// <summary>
		/// Gets the text without erroring if not found
		/// </summary>
		public static string GetOrNull(string inID)
		{
			if (sInstance == null || !sInstance._HasLoaded)
			{   K.Log.Error("TextTable: Trying to get text but the table isn't loaded (key: " + inID + ")");
				return null;
			}
			if (sInstance._TextTable.ContainsKey(inID.ToLower())) return sInstance._TextTable[inID.ToLower()];
			else return null;
		}

		/// <summary>
		/// Get the value of a key as an array of lines ( text.split("\n") )
		/// </summary>
		/// <param name="inID"></param>
		/// <returns></returns>
		public static string[] GetBrokenByLine(string inID)							{
            string txt = Get(inID);
            if (!string.IsNullOrEmpty(txt))
            {
                // Only newline characters are split on, so carriage returns from CRLF text stay at
                // the end of each line.
                string[] lines = txt.Split('\n');
                return lines;
            }
            else
            {
                // An empty or null value still yields one empty line, so GetRandomLine always has
                // an element to pick.
                return new string[] { string.Empty };
            }
		}

		/// <summary>
		/// Gets the value, broken by line, then returns one at random.
		/// </summary>
		public static string GetRandomLine(string inID)
		{
			return K.Utils.ArrayRandomElement(GetBrokenByLine(inID));
		}

		/// <summary>
		/// Checks if this key exists in the table. Used for unit testing mostly.
		/// </summary>
		public static void Verify(string inID)
		{
			if (sInstance == null || !sInstance._HasLoaded)
			{   K.Log.Error("TextTable: Trying to Verify but the table isn't loaded (key: " + inID + ")");
				return;
			}

			if (!sInstance._TextTable.ContainsKey(inID.ToLower())) { K.Log.Error ("TextTable: Key not found [" + inID + "]");  }
		}

        //
        // Monobehaviour methods
        //
		public virtual void    Awake()
		{	if (CTextTable.sInstance != null)
			{   DestroyImmediate(gameObject);
				return;
			}

			sInstance = this;

			if (_DontDestroyOnLoad)
			{	DontDestroyOnLoad(gameObject);
			}
		}

        IEnumerator Start()
        {
            // The URL, when set and allowed, takes priority over the bundled asset, which is used when
            // the download fails; with neither set, the table never loads and IsReady stays false.
            if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
            {
                K.Log.Msg("CTextTable loading from CSV URL: " + _SourceCSVURL);
                WWW www = new WWW(_SourceCSVURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    _CSV.LoadFromText(www.text);
                else
                    K.Log.Error("CTextTable failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
            }
            if (!_CSV.IsReady && _SourceAsset != null)
            {
                K.Log.Msg("CTextTable loading from CSV Asset " + _SourceAsset.name);
                _CSV.LoadFromText(_SourceAsset.text);
            }

        }

		void    Update()
		{
			// Finish loading when we're done
			if (!_HasLoaded && _CSV != null && _CSV.IsReady)
			{
				_HasLoaded = true;
				_TextTable = new Dictionary<string, string>();
				foreach (Dictionary<string,string> d in _CSV._Data)
				{	
					// IDs are lowercased and stripped of carriage returns so files saved with CRLF
					// endings still match lowercased lookups.
					string key = d["ID"].ToLower().Replace("\r", string.Empty);
					string text = d["Text"];
					// On a duplicate ID the first row wins and later rows are only logged.
					if (!_TextTable.ContainsKey(key)) _TextTable.Add(key, text);
					else K.Log.Error ("TextTable: Duplicate key " + key);
				}																								
			}
		}


		public virtual void     OnDestroy()
		{
			// Only the live instance clears the static, so a duplicate destroyed in Awake leaves
			// the first one registered.
			if (sInstance == this)				
			{	sInstance = null;
			}
		}
	}
}
