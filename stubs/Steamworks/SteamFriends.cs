// Stand-in for Steamworks.SteamFriends: no persona without a logged-on user.
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName() { return string.Empty; }
	}
}
