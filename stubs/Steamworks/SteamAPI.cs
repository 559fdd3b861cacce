// Stand-in for Steamworks.SteamAPI: Steam is never running here.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool IsSteamRunning() { return false; }
	}
}
