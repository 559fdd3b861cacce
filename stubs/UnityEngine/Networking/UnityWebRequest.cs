// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP GET, run in the background; the
// operation SendWebRequest returns is done (and a coroutine waiting on it goes on) once the reply is in.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Every request here times out after 10 seconds, unlike Unity, where a request has no
		/// timeout unless its timeout is set.
		/// </summary>
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<HttpResponseMessage> _Request;
		UnityWebRequestAsyncOperation _Operation;

		public UnityWebRequest(string url) { this.url = url; downloadHandler = new DownloadHandler(); }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool isDone { get { Poll(); return _Operation != null && _Operation._Done; } }
		public string error { get { Poll(); return _Error; } }
		public long responseCode { get { Poll(); return _Code; } }
		string _Error;
		long _Code;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Sending twice returns the first operation here, unlike Unity, which throws when a
			// request has already been sent.
			if (_Operation != null) return _Operation;
			_Operation = new UnityWebRequestAsyncOperation(this);
			try { _Request = sClient.GetAsync(url); Engine.BeforeCoroutines += Poll; }
			catch (Exception ex) { _Error = ex.Message; _Operation._Done = true; }
			return _Operation;
		}
		public void Dispose() { Engine.BeforeCoroutines -= Poll; }

		void Poll()
		{
			if (_Request == null || _Operation._Done || !_Request.IsCompleted) return;
			Engine.BeforeCoroutines -= Poll;
			if (_Request.IsFaulted || _Request.IsCanceled) _Error = _Request.Exception?.GetBaseException().Message ?? "Request timeout";
			else
			{
				HttpResponseMessage r = _Request.Result;
				_Code = (int)r.StatusCode;
				downloadHandler._Data = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode) _Error = "HTTP/1.1 " + _Code + " " + r.ReasonPhrase;
			}
			_Operation._Done = true;
		}
	}
}
