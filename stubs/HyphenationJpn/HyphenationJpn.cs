// Stand-in for the HyphenationJpn plug-in: it lays Japanese text out for the Text on its object by its
// line-breaking rules. There is no layout here, so the formatted text is the text as given.
using UnityEngine;
using UnityEngine.UI;

public class HyphenationJpn : MonoBehaviour
{
	/// <summary>Puts the text, formatted, into the Text on this object.</summary>
	public void GetText(string str)
	{
		Text t = GetComponent<Text>();
		if (t != null) t.text = GetTextFormate(str);
	}
	/// <summary>The text as it would be shown.</summary>
	public string GetTextFormate(string str) { return str ?? ""; }
}
