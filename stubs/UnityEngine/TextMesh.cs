// Stand-in for UnityEngine.TextMesh: 3D text that holds its string; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
