// Stand-in for Steamworks.SteamUserStats: Steam is not running, so every stats call fails.
namespace Steamworks
{
	public static class SteamUserStats
	{
		/// <summary>
		/// Fixed failure values; Steamworks.NET instead queries the running Steam client.
		/// </summary>
		public static bool RequestCurrentStats() { return false; }
		public static uint GetNumAchievements() { return 0; }
		public static string GetAchievementName(uint iAchievement) { return string.Empty; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = false; return false; }
		public static bool SetAchievement(string pchName) { return false; }
		public static bool ClearAchievement(string pchName) { return false; }
		public static bool SetStat(string pchName, int nData) { return false; }
		public static bool StoreStats() { return false; }
	}
}
