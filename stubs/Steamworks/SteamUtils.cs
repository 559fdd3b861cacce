// Stand-in for Steamworks.SteamUtils: no app id without Steam.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(); }
	}
}
