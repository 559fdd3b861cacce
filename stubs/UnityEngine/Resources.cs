// Stand-in for UnityEngine.Resources: Load reads a text file from data/ (beside the executable) as a TextAsset.
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, path));
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
			return file == null ? null : TextAsset.FromFile(file);
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
