// Stand-in for UnityEngine.TextAsset: a text file's contents.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string _Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _Text = text; }
		public string text { get { return _Text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_Text); } }

		/// <summary>The host's way to hand a data file to a designer's field.</summary>
		public static TextAsset FromFile(string path) { return new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(path) }; }
	}
}
