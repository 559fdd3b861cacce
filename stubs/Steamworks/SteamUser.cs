// Stand-in for Steamworks.SteamUser: nobody is ever logged on.
namespace Steamworks
{
	public static class SteamUser
	{
		public static bool BLoggedOn() { return false; }
	}
}
