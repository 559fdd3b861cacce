// Stand-in for UnityEngine.WWW: a real HTTP GET, run in the background; a coroutine waits on it.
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
			try { _Request = sClient.GetAsync(url); }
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
			if (_Done || !_Request.IsCompleted) return;
			_Done = true;
			if (_Request.IsFaulted || _Request.IsCanceled) { _Error = _Request.Exception?.GetBaseException().Message ?? "cancelled"; return; }
			HttpResponseMessage r = _Request.Result;
			_Text = r.Content.ReadAsStringAsync().Result;
			if (!r.IsSuccessStatusCode) _Error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
		}
	}
}
