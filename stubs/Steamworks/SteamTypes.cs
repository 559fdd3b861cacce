// Stand-ins for the Steamworks.NET value types the achievements code names: ids and the stats callback.
namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
	public struct AppId_t { public uint m_AppId; }
	public struct CSteamID { public ulong m_SteamID; public override string ToString() { return m_SteamID.ToString(); } }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; public CSteamID m_steamIDUser; }
}
