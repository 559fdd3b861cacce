// Stand-in for UnityEngine.UI.ColorBlock: a Selectable's state colours.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color highlightedColor { get; set; }
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f) }; } }
	}
}
