// Stand-in for UnityEngine.WWW: a real HTTP GET, run in the background; a coroutine waits on it. While
// it is in flight, each look at it waits up to a frame's time for it, so it takes as many frames as it
// takes time. Only this machine (loopback) is reached: any other host fails at once, as with no
// network, and is not called.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<HttpResponseMessage> _Request;
		string _Text;
		string _Error;
		bool _Done;

		public WWW(string url)
		{
			this.url = url;
			try { _Request = new Uri(url).IsLoopback ? sClient.GetAsync(url) : throw new Exception("Cannot resolve destination host"); }
			catch (Exception ex) { _Error = ex.Message; _Done = true; }
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public string url { get; private set; }
		public bool isDone { get { Poll(); return _Done; } }
		public string text { get { Poll(); return _Text ?? ""; } }
		public string error { get { Poll(); return _Error; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }

		void Poll()
		{
			if (_Done || !((IAsyncResult)_Request).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(Time.unscaledDeltaTime))) return;
			_Done = true;
			if (_Request.IsFaulted || _Request.IsCanceled) { _Error = _Request.Exception?.GetBaseException().Message ?? "cancelled"; return; }
			HttpResponseMessage r = _Request.Result;
			_Text = r.Content.ReadAsStringAsync().Result;
			if (!r.IsSuccessStatusCode) _Error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
		}
	}
}
