/*
 * Opens a web link when the attached Button is clicked. The link is chosen by _SocialType: most
 * types read a URL from CGameBuildInfo, and Custom uses _CustomURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner.UI
{
	public class CSocialLinkButtonClick : MonoBehaviour
	{

		public enum ESocialType
		{
			Twitter,
			Facebook,
			DiscordInvite,
			Website,
			SteamPage,
			SteamPagePirated,
			StudioWebsite,
			Custom,
		}

		public string _CustomURL = null;



		public ESocialType _SocialType;





		// Use this for initialization
		void Start()
		{
			Button button = GetComponent<Button>();
			if( button )
			{
				// Without a Button component on the same object, no click handler is attached and
				// the component does nothing.
				button.onClick.AddListener( OnButtonClicked );
			}
		}

		protected void OnButtonClicked()
		{
			string url = string.Empty;
			switch( _SocialType )
			{
				// Social Media Links
				case ESocialType.Twitter: url = CGameBuildInfo.Get()._TwitterURL; break;
				case ESocialType.Facebook: url = CGameBuildInfo.Get()._FacebookURL; break;
				case ESocialType.DiscordInvite: url = CGameBuildInfo.Get()._DiscordInvite; break;
				case ESocialType.SteamPage: url = CGameBuildInfo.Get()._SteamURL; break;
				case ESocialType.SteamPagePirated: url = CGameBuildInfo.Get()._PiratedSteamURL; break;
				case ESocialType.StudioWebsite: url = CGameBuildInfo.Get()._StudioWebsiteURL; break;
				case ESocialType.Custom: url = _CustomURL; break;
				// Website and any value not listed above use the general website URL.
				default: url = CGameBuildInfo.Get()._WebsiteURL; break;
			}
			K.Log.Msg( "Social Button [" + _SocialType.ToString() + "] Clicked, opening " + url );
			// The URL is logged and opened as is; no check is made that it is empty or null.
			Application.OpenURL( url );
		}
	}
}
