// Stand-in for the Steamworks.NET SteamManager script. Steam is a sign-in and licence service that
// can't be had here: it never reports initialized.
public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized { get { return false; } }
}
