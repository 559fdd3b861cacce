namespace K
{
	//! Lenient parsing helpers.
	public static class Parse
	{
		/// <summary>
		/// Accepts "true"/"false" in any case and "1"/"0", ignoring surrounding whitespace.
		/// </summary>
		public static bool BoolTryParse(string inStr, out bool oValue)
		{
			oValue = false;
			if (inStr == null)
			{
				return false;
			}

			string _Str = inStr.Trim();
			if (_Str == "1" || string.Equals(_Str, "true", System.StringComparison.OrdinalIgnoreCase))
			{
				oValue = true;
				return true;
			}
			if (_Str == "0" || string.Equals(_Str, "false", System.StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}
	}
}
