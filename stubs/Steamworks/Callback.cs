// Stand-in for Steamworks.NET's Callback<T>: Steam never runs here, so it is never called.
namespace Steamworks
{
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
	}
}
