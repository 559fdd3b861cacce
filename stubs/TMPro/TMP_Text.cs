// Stand-in for TextMesh Pro's TMP_Text: a text the host's `screen` command prints.
namespace TMPro
{
	public class TMP_Text : UnityEngine.UI.Graphic
	{
		public string text { get; set; } = "";
		public void SetText(string sourceText) { text = sourceText; }
	}
}
