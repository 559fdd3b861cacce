using System.Collections.Generic;
using System.Text;

namespace K
{
	//! CSV parser: comma separated cells, quoted cells may hold commas, "" for a quote, and line breaks.
	public static class CsvParser2
	{
		/// <summary>
		/// Rows of cells. Rows end at \n, \r\n or \r outside quotes; blank lines and a leading BOM
		/// are skipped, and cells are not trimmed.
		/// </summary>
		public static string[][] Parse(string inText)
		{
			List<string[]> _Rows = new List<string[]>();
			if (string.IsNullOrEmpty(inText))
			{
				return _Rows.ToArray();
			}

			List<string> _Row = new List<string>();
			StringBuilder _Cell = new StringBuilder();
			bool _InQuotes = false;
			bool _RowHasContent = false;
			int i = (inText[0] == '\uFEFF') ? 1 : 0;

			for (; i < inText.Length; ++i)
			{
				char c = inText[i];
				if (_InQuotes)
				{
					if (c == '"')
					{
						if (i + 1 < inText.Length && inText[i + 1] == '"')
						{
							_Cell.Append('"');
							++i;
						}
						else
						{
							_InQuotes = false;
						}
					}
					else
					{
						_Cell.Append(c);
					}
					continue;
				}

				if (c == '"')
				{
					_InQuotes = true;
					_RowHasContent = true;
				}
				else if (c == ',')
				{
					_Row.Add(_Cell.ToString());
					_Cell.Length = 0;
					_RowHasContent = true;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < inText.Length && inText[i + 1] == '\n')
					{
						++i;
					}
					if (_RowHasContent || _Cell.Length > 0)
					{
						_Row.Add(_Cell.ToString());
						_Rows.Add(_Row.ToArray());
					}
					_Row.Clear();
					_Cell.Length = 0;
					_RowHasContent = false;
				}
				else
				{
					_Cell.Append(c);
				}
			}

			if (_RowHasContent || _Cell.Length > 0)
			{
				_Row.Add(_Cell.ToString());
				_Rows.Add(_Row.ToArray());
			}
			return _Rows.ToArray();
		}
	}
}
