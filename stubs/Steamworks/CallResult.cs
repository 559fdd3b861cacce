// Stand-in for Steamworks.NET's CallResult<T>: Steam never runs here, so it never completes.
namespace Steamworks
{
	public class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(); }
	}
}
