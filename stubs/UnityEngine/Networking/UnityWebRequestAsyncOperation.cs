// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation: done when its request's reply is in.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
		public UnityWebRequest webRequest { get; private set; }
	}
}
