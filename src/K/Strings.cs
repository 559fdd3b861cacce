using System.Collections.Generic;
using System.Text;

namespace K
{
	//! String helpers for scripts and config values.
	public static class Strings
	{
		/// <summary>
		/// Splits at every inSeparator that is not inside double quotes and trims each piece:
		/// a == "x && y" && b splits into two pieces. Empty pieces are kept.
		/// </summary>
		public static string[] Split(string inString, string inSeparator)
		{
			if (inString == null)
			{
				return new string[0];
			}
			if (string.IsNullOrEmpty(inSeparator))
			{
				return new string[] { inString.Trim() };
			}

			List<string> _Pieces = new List<string>();
			bool _InQuotes = false;
			int _Start = 0;
			int i = 0;
			while (i < inString.Length)
			{
				if (inString[i] == '"')
				{
					_InQuotes = !_InQuotes;
				}
				else if (!_InQuotes && string.CompareOrdinal(inString, i, inSeparator, 0, inSeparator.Length) == 0)
				{
					_Pieces.Add(inString.Substring(_Start, i - _Start).Trim());
					i += inSeparator.Length;
					_Start = i;
					continue;
				}
				++i;
			}
			_Pieces.Add(inString.Substring(_Start).Trim());
			return _Pieces.ToArray();
		}

		public static string WrapDoubleQuotes(string inString)
		{
			return "\"" + inString + "\"";
		}

		/// <summary>
		/// Removes one pair of surrounding double quotes; other strings come back unchanged.
		/// </summary>
		public static string UnwrapDoubleQuotes(string inString)
		{
			if (IsDoubleQuoteWrapper(inString))
			{
				return RemoveFirstLast(inString);
			}
			return inString;
		}

		/// <summary>
		/// True when the string is at least two characters long and starts and ends with a double quote.
		/// </summary>
		public static bool IsDoubleQuoteWrapper(string inString)
		{
			return inString != null && inString.Length >= 2 && inString[0] == '"' && inString[inString.Length - 1] == '"';
		}

		/// <summary>
		/// Drops the first and last character; strings shorter than two give an empty string.
		/// </summary>
		public static string RemoveFirstLast(string inString)
		{
			if (inString == null || inString.Length < 2)
			{
				return string.Empty;
			}
			return inString.Substring(1, inString.Length - 2);
		}

		/// <summary>
		/// Greedy word wrap: words separated by spaces are packed into lines of at most
		/// inMaxLineLength characters, joined by "\n". A longer word gets a line of its own.
		/// </summary>
		public static string SplitIntoLinesByWord(string inString, int inMaxLineLength)
		{
			if (string.IsNullOrEmpty(inString) || inMaxLineLength <= 0)
			{
				return inString;
			}

			StringBuilder _Result = new StringBuilder();
			int _LineLength = 0;
			foreach (string _Word in inString.Split(' '))
			{
				if (_Word.Length == 0)
				{
					continue;
				}

				if (_LineLength > 0 && _LineLength + 1 + _Word.Length > inMaxLineLength)
				{
					_Result.Append('\n');
					_LineLength = 0;
				}
				else if (_LineLength > 0)
				{
					_Result.Append(' ');
					++_LineLength;
				}
				_Result.Append(_Word);
				_LineLength += _Word.Length;
			}
			return _Result.ToString();
		}
	}
}
