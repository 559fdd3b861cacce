// Stand-in for UnityEngine.ColorUtility: reads "#RRGGBB" and "#RRGGBBAA".
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = Color.white;
			string h = (htmlString ?? "").TrimStart('#');
			// Unity also reads #RGB, #RGBA and colour names; here only 6 or 8 hex digits parse.
			if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (h.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}
}
