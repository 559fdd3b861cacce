// Stand-in for UnityEngine.UI.Text: a text the host's `screen` command prints.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}
}
