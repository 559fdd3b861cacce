/*
 * Loads a flat key/value store from a text file at the path built in Load, or from a Unity text
 * resource, and can write it back out in a sectioned form. The constructor calls Load, which
 * clears the inherited _Values, parses the file if one exists, and then reads engine flags from
 * what was loaded. ParseTextData prefixes each "name = value" line with the current section in
 * lower case and a dot. Save and WriteToTextData split keys back at the first dot and group them
 * under upper-cased "[SECTION]" headers. Save depends on Load having set _FilePath.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace K
{
	//! Written because I hated Unity PlayerPrefs.  No real reason beyond that.
	//  Allows multiple var types into one place, singleton-ish
	public class CConfig : CMultiVarContainer
	{
		protected string					_FileName;
		protected string					_FilePath;
		protected bool						_WasLoadedFromResource;

		public CConfig(string inFileName)
		{
			_FileName = inFileName;
			_LocalizationCategory = "configstrings";

			Log.Msg("Loading KConfig...");
			// Loading runs inside the constructor, so the values can be read as soon as the object
			// exists.
			Load();
		}

		public override void LogAll()
		{
			string _Msg = "Logging CFG file " + _FileName + " with " + _Values.Count.ToString() + " entries...\n";
	        _Msg += GetVarListStr();
	        Log.Msg(_Msg);
		}

		public void Load()
		{
			_Values.Clear();

	        // The parts are joined with no separator added, so a name of "game" gives
	        // GetExecutablePath() followed directly by "game.cfg".
	        _FilePath = Unity.GetExecutablePath() + _FileName + ".cfg";
			if (File.Exists(_FilePath))
			{
				Log.Msg("KConfig: Loading from physical file: " + _FilePath);
				// LoadFromFile logs its own failures and Load carries on, so a failed read leaves
				// the flags below at their defaults.
				LoadFromFile(_FilePath);
			}
			else
			{
				Log.Msg("KConfig: Not loaded since file not found: " + _FilePath);
			}

			//
			// Some statics
			Log._EnableVerboseLogging = GetBool("ENGINE.EnableVerboseLogging", false);

			if (GetBool("ENGINE.ShouldLogConfig", false))
			{
				LogAll();
			}
		}

		/// <summary>
		/// Does not clear _Values, so anything parsed here is added to the values already held.
		/// </summary>
		public bool LoadFromFile(string inFilePath)
		{
			try
			{
				using (StreamReader _Reader = new StreamReader( inFilePath ))
				{
					ParseTextData(_Reader.ReadToEnd());
				}
			}
			catch (Exception _Exception)
			{
				Log.Error("KConfig: Load Error("+_FileName+"): Unhandled Exception: " + _Exception.ToString());
				return false;
			}
			return true;
		}

		public bool LoadFromResource(string inFileName)
		{
			try
			{
				// The "as" cast makes a missing resource and a resource that is not a TextAsset
				// both come back as null.
				TextAsset _Data = Resources.Load(inFileName) as TextAsset;
				if (_Data == null)
				{
					Log.Error("KConfig: Load Error("+_FileName+"): failed to load resource!");
					return false;
				}
				ParseTextData(_Data.text);
			}
			catch (Exception _Exception)
			{
				Log.Error("KConfig: Load Error("+_FileName+"): Unhandled Exception: " + _Exception.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes only after Load has set _FilePath. Otherwise it returns true without writing.
		/// Keys without a '.' are written under an empty "[]" section, which parses back to the
		/// bare name.
		/// </summary>
		public bool Save()
		{
	        try
	        {
	            if (!string.IsNullOrEmpty(_FilePath))
	            {
	                Log.Msg("KConfig: Saving to " + _FilePath);
	                using StreamWriter _Writer = new StreamWriter(_FilePath, false);

	                // Each key is split at its first dot, so "engine.EnableVerboseLogging" goes
	                // under "ENGINE" as "EnableVerboseLogging", and "a.b.c" goes under "A" as
	                // "b.c". A key with no dot gives an index of -1, which yields an empty section
	                // name and the whole key.
	                Dictionary<string, List<KeyValuePair<string, string>>> _Sections = new Dictionary<string, List<KeyValuePair<string, string>>>();
	                foreach (CIStrStrKVP kvp in _Values.KeyValuePairs)
	                {
	                    int _Index = kvp.Key.IndexOf(".");
	                    string _SectionName = _Index < 0 ? string.Empty : kvp.Key.Substring(0, _Index).ToUpper();
	                    string _ValueName = kvp.Key.Substring(_Index + 1);

	                    if (!_Sections.ContainsKey(_SectionName))
	                    {
	                        _Sections.Add(_SectionName, new List<KeyValuePair<string, string>>());
	                    }
	                    _Sections[_SectionName].Add(new KeyValuePair<string, string>(_ValueName, kvp.Value));
	                }

	                foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> kvp in _Sections)
	                {
	                    _Writer.WriteLine("[" + kvp.Key + "]");
	                    foreach (KeyValuePair<string, string> _Value in kvp.Value)
	                    {
	                        string _Data = _Value.Value;
	                        // Quotes are added only around values that contain a space.
	                        // ParseTextData trims spaces and quote characters from both ends, so
	                        // on reload it removes these quotes, along with any leading or
	                        // trailing spaces or quotes the value had.
	                        if (_Data.Contains(" "))
	                        {
	                            _Data = Strings.WrapDoubleQuotes(_Data);
	                        }
	                        _Writer.WriteLine(_Value.Key + " = " + _Data);
	                    }
	                    _Writer.WriteLine("");
	                }

	                _Writer.Close();
	            }
	        }
			catch (Exception _Exception)
			{
				Log.Error("KConfig: Save Error("+_FileName+"): Unhandled Exception: " + _Exception.ToString());
				return false;
			}
			return true;
		}

		public bool ParseTextData(string inData)
		{
			int _LineCount = 0;
			// These characters are trimmed from both ends of names and values, which lets either
			// be written inside double quotes.
			char[] _TrimChars = new char[] { ' ', '\"' };

			try
			{
				StringReader _Reader = new StringReader(inData);
				string _Section = string.Empty;

				string _Line;
				while ((_Line = _Reader.ReadLine()) != null)
				{
					//
					// Prep|Trim|Comments
					_Line = _Line.Trim();
					// Skipped lines are not counted, so _LineCount in error messages counts only
					// section and setting lines, not physical lines.
					if (string.IsNullOrEmpty(_Line) || _Line.StartsWith("#") || _Line.StartsWith("//"))
					{
						continue;
					}

					//
					// Sections!  [SWEET_SECTION]
					if (_Line.StartsWith("["))
					{
						// Drops the first and last characters and lower-cases the rest, so
						// "[Engine]" becomes "engine". A line of just "[" throws here, and the
						// catch returns false without parsing the remaining lines.
						_Section = _Line.Substring(1, _Line.Length - 2).ToLower();
						_LineCount++;
						continue;
					}

					//
					// Type|Name|Value
					int _SepIndex = _Line.IndexOf('=');
					// An index of -1 (no '=') or 0 (empty name) is logged and the line skipped;
					// parsing continues.
					if (_SepIndex < 1)
					{
						Log.Error("KConfig: Parsing Error: (" + _FileName + ")[line " + _LineCount + "]: no = separator or key found");
						continue;
					}

					//
					// Setup!
					string _Key = (!string.IsNullOrEmpty(_Section) ? (_Section + ".") : string.Empty) + _Line.Substring(0, _SepIndex).Trim(_TrimChars);
					// Only the first '=' separates, so a value may itself contain '='.
					string _Value = _Line.Substring(_SepIndex + 1).Trim(_TrimChars);

					// Insert Setting
					_Values.Add(_Key, _Value);

					// Increase line count
					_LineCount++;
				}
			}
			catch (Exception _Exception)
			{
				Log.Error("KConfig: Parsing Error(" + _FileName + ")[line " + _LineCount + "]: Unhandled Exception: " + _Exception.ToString());
				return false;
			}
			return true;
		}

	    /// <summary>
	    /// Builds the same text as Save but returns it instead of writing, and works whether or not
	    /// _FilePath is set; ParseTextData can read the result back.
	    /// </summary>
	    public string WriteToTextData()
	    {
	        System.Text.StringBuilder _Builder = new System.Text.StringBuilder();

	        Dictionary<string, List<KeyValuePair<string, string>>> _Sections = new Dictionary<string, List<KeyValuePair<string, string>>>();
	        foreach (CIStrStrKVP kvp in _Values.KeyValuePairs)
	        {
	            int _Index = kvp.Key.IndexOf(".");
	            string _SectionName = _Index < 0 ? string.Empty : kvp.Key.Substring(0, _Index).ToUpper();
	            string _ValueName = kvp.Key.Substring(_Index + 1);

	            if (!_Sections.ContainsKey(_SectionName))
	            {
	                _Sections.Add(_SectionName, new List<KeyValuePair<string, string>>());
	            }
	            _Sections[_SectionName].Add(new KeyValuePair<string, string>(_ValueName, kvp.Value));
	        }

	        foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> kvp in _Sections)
	        {
	            _Builder.AppendLine("["+kvp.Key+"]");
	            foreach (KeyValuePair<string, string> _Value in kvp.Value)
	            {
	                string _Data = _Value.Value;
	                if (_Data.Contains(" "))
	                {
	                    _Data = Strings.WrapDoubleQuotes(_Data);
	                }
	                _Builder.AppendLine(_Value.Key + " = " + _Data);
	            }
	            _Builder.AppendLine("");
	        }

	        return _Builder.ToString();
	    }
	}
}
