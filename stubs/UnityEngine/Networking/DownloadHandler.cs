// Stand-in for UnityEngine.Networking.DownloadHandler: the reply's body.
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] _Data;
		public byte[] data { get { return _Data; } }
		public string text { get { return _Data == null ? "" : System.Text.Encoding.UTF8.GetString(_Data); } }
	}
}
