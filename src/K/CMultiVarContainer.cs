using System;
using System.Globalization;
using System.Text;

namespace K
{
	//! Keyed store of bool/int/float/string values kept as strings; keys match without regard to case.
	public class CMultiVarContainer
	{
		protected CMap<CIStrStrKVP, string, string>		_Values = new CMap<CIStrStrKVP, string, string>(StringComparer.OrdinalIgnoreCase);
		protected string								_LocalizationCategory;

		public virtual void LogAll()
		{
			Log.Msg("Logging " + _Values.Count.ToString() + " entries...\n" + GetVarListStr());
		}

		/// <summary>
		/// One "key = value" line per entry, in insertion order.
		/// </summary>
		public string GetVarListStr()
		{
			StringBuilder _Builder = new StringBuilder();
			foreach (CIStrStrKVP _Pair in _Values.KeyValuePairs)
			{
				_Builder.Append(_Pair.Key).Append(" = ").Append(_Pair.Value).Append('\n');
			}
			return _Builder.ToString();
		}

		public bool HasKey(string inKey)
		{
			return _Values.ContainsKey(inKey);
		}

		public bool Remove(string inKey)
		{
			return _Values.Remove(inKey);
		}

		//
		// Getters: a missing key or an unparsable value gives the default.
		public bool GetBool(string inKey)
		{
			return GetBool(inKey, false);
		}

		public bool GetBool(string inKey, bool inDefault)
		{
			return GetParsed(inKey, inDefault, "bool", Parse.BoolTryParse);
		}

		public int GetInt(string inKey, int inDefault)
		{
			return GetParsed(inKey, inDefault, "int", (string inStr, out int oValue) => int.TryParse(inStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out oValue));
		}

		public float GetFloat(string inKey, float inDefault)
		{
			return GetParsed(inKey, inDefault, "float", (string inStr, out float oValue) => float.TryParse(inStr, NumberStyles.Float, CultureInfo.InvariantCulture, out oValue));
		}

		protected delegate bool TryParser<T>(string inStr, out T oValue);

		/// <summary>
		/// The stored value read by inParser; the default when the key is missing or the value doesn't parse.
		/// </summary>
		protected T GetParsed<T>(string inKey, T inDefault, string inTypeName, TryParser<T> inParser)
		{
			string _Str;
			if (!_Values.TryGetValue(inKey, out _Str))
			{
				return inDefault;
			}

			T _Value;
			if (_Str != null && inParser(_Str.Trim(), out _Value))
			{
				return _Value;
			}
			Log.WarnOnce("CMultiVarContainer: value [" + _Str + "] of key [" + inKey + "] is not a valid " + inTypeName + ", using default");
			return inDefault;
		}

		public string GetStr(string inKey, string inDefault)
		{
			string _Str;
			if (_Values.TryGetValue(inKey, out _Str))
			{
				return _Str;
			}
			return inDefault;
		}

		//
		// Setters: an existing key keeps its place and spelling, only the value changes.
		public void SetBool(string inKey, bool inValue)
		{
			_Values.Add(inKey, inValue ? "true" : "false");
		}

		public void SetInt(string inKey, int inValue)
		{
			_Values.Add(inKey, inValue.ToString(CultureInfo.InvariantCulture));
		}

		public void SetFloat(string inKey, float inValue)
		{
			_Values.Add(inKey, inValue.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A null value is stored as an empty string, so saving never meets a null.
		/// </summary>
		public void SetStr(string inKey, string inValue)
		{
			_Values.Add(inKey, inValue ?? string.Empty);
		}

		/// <summary>
		/// Flips the stored bool (inDefault when missing or unparsable) and returns the new value.
		/// </summary>
		public bool ToggleBool(string inKey, bool inDefault)
		{
			bool _Value = !GetBool(inKey, inDefault);
			SetBool(inKey, _Value);
			return _Value;
		}
	}
}
