/*
 * Fetches a short news text from a web service for the main menu and fades in a panel showing it.
 * Start builds an availability request, carrying build legitimacy, computer ID and scenario
 * version as query parameters, and a text request, and starts both at once. Update polls
 * availability first and then the text, against one shared timeout. A reply other than "1" marks
 * news unavailable and stops further updates. Errors and timeouts go to OnFailedToLoad, which
 * shows an optional offline message or else hides and disables the box.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Headliner;
using Headliner.Audio;


namespace HeadlinerEp2
{
public class CMHeadlinerEp2MainMenuNewsBox : MonoBehaviour
{
	[Header("Settings")]
	public bool		_IsEnabled					= true;
	public string		_urlCheckAvailability		= "http://gamenews.example/gameapi/headliner2/newsbox/isavailable.php";
	public string		_urlFetchText				= "http://gamenews.example/gameapi/headliner2/newsbox/";
	/// <summary>
	/// Seconds left for both requests together, counted down by scene time.
	/// </summary>
	public float		_TimeOut					= 30f;

	[Header("Canvas References")]
	public bool		_SetUIText					= true;
	public Text		_uiTextToSet					= null;
	public CanvasGroup _uiNewsBoxPanel				= null;
	public float		_uiNewsBoxFadeTime			= 1f;

	[Header("Offline Failsafe")]
	public bool		_ShowOfflineMessage			= true;
	public string		_OfflineMessageTextID		= "T_NewsBoxOfflineMessage";

	/// <summary>
	/// Stays true until the availability reply says otherwise.
	/// </summary>
	protected bool		_IsAvailabe					= true;
	protected bool		_IsDoneFetching				= false;
	protected string	_FetchedTexted				= null;

	protected WWW		_wwwAvailability			= null;
	protected WWW		_wwwText					= null;


	// -----------------------------------------------------------------------------------------

	public bool IsFetchedAndReady()
	{
		// Also true after a failure, since OnFailedToLoad sets _IsDoneFetching and leaves
		// _IsAvailabe true.
		return _IsAvailabe && _IsDoneFetching;
	}

	// -----------------------------------------------------------------------------------------

	void Awake()
	{
		// Config values override the inspector defaults.
		_IsEnabled						= Globals.sCfg.GetBool( "NEWSBOX.Enabled", _IsEnabled );
		_ShowOfflineMessage				= Globals.sCfg.GetBool( "NEWSBOX.ShowOfflineMessage", _ShowOfflineMessage );

		if( _uiNewsBoxPanel ) {
			// The panel starts invisible; Update fades it in once fetching ends.
			_uiNewsBoxPanel.alpha		= 0f;
		}
	}

	void Start()
	{
		// When disabled, no request is made and Update returns at once.
		if( _IsEnabled == false ) return;

		_urlCheckAvailability		= Globals.sCfg.GetStr( "NEWSBOX.UrlCheckAvailability", _urlCheckAvailability );
		_urlFetchText				= Globals.sCfg.GetStr( "NEWSBOX.UrlFetchText", _urlFetchText );
		
		// isLegit is "1" for a build not reported pirated, else "0"; the ID and version are
		// URL-escaped.
		_urlCheckAvailability += "?isLegit=" + ( CGameBuildInfo.Get().IsPirated() == false ? "1" : "0" ) + 
									"&cid=" + WWW.EscapeURL( CGameBuildInfo.Get().ComputerID ) +
									"&sv=" + WWW.EscapeURL( CGameBuildInfo.Get()._ScenarioInfoPrefab._ScenarioVersion );


		_wwwAvailability			= new WWW( _urlCheckAvailability  );
		// Both requests start together, but the text result is read only after availability
		// answers "1".
		_wwwText						= new WWW( _urlFetchText );
	}
		

	protected void OnFailedToLoad( string inError )
	{
		_IsDoneFetching				= true;

		K.Log.Msg( "NewsBox failed to fetch, error: " + inError );

		if( _ShowOfflineMessage && _uiTextToSet != null && !string.IsNullOrEmpty( _OfflineMessageTextID ) ) {
			// The message is looked up by text ID, then prepared for this canvas's name.
			var sMsg					= CTextPreparer.Get().Prepare( CTextTable.Get( _OfflineMessageTextID ), _uiTextToSet.canvas.gameObject.name );

			if( !string.IsNullOrEmpty( sMsg ) ) {
				// The box stays enabled at full alpha, so Update's fade branch runs but changes
				// nothing.
				_uiNewsBoxPanel.alpha	= 1f;
				_uiTextToSet.text		= sMsg;
			
				return;
			}			
		}
		
		// Without a message the panel is hidden and _IsEnabled cleared, so Update does nothing
		// more.
		_uiNewsBoxPanel.alpha		= 0f;
		_IsEnabled					= false;
	}

	void Update()
	{
		if( _IsEnabled == false || _IsAvailabe == false ) return;

		if( _IsDoneFetching == false ) {
			// One budget spans both requests, e.g. 30 s covers availability and text together.
			_TimeOut				-= CMSceneLogic.Get().SceneTimeDelta;

			if( _TimeOut <= 0f ) {
				OnFailedToLoad( "Timeout" );
				
				return;
			}

			// Check if Available..
			if( _wwwAvailability != null && _wwwAvailability.isDone ) {
				if( !string.IsNullOrEmpty( _wwwAvailability.error ) ) {
					OnFailedToLoad( _wwwAvailability.error );
					return;
				}
				else if( _wwwAvailability.text != "1" ) {
					K.Log.Msg( "NewsBox Fetched as Not Available." );

					// Flag as not available and stop fetching.
					_IsAvailabe			= false;
					_IsDoneFetching		= true;
				}
				else {
					// It's available, now we go actually fetch it.
					_IsAvailabe			= true;
					// Clearing the reference lets the else-if branch poll the text request on
					// later updates.
					_wwwAvailability	= null;
				}
			}
			// Actually fetch the remote text.
			else if( _wwwAvailability == null && _wwwText != null && _wwwText.isDone ) {
				if( !string.IsNullOrEmpty( _wwwText.error ) ) {
					OnFailedToLoad( _wwwText.error );
					return;
				}
				
				// Surrounding whitespace is trimmed before the text is logged and shown.
				_FetchedTexted			= _wwwText.text.Trim();
				K.Log.Msg( "NewsBox Fetched Text:\n" + _FetchedTexted );


				_IsDoneFetching			= true;
				_wwwText				= null;

				if( _SetUIText && _uiTextToSet != null ) {
					_uiTextToSet.text		= _FetchedTexted;
				}

			}
		}

		// Fade Panel in if it hasn't.
		else if( _uiNewsBoxPanel && _uiNewsBoxPanel.alpha < 1f ) {
			// Example: fade time 1 and delta 0.02 add 0.02 per update, reaching full after about
			// 50 updates.
			_uiNewsBoxPanel.alpha		+= CMSceneLogic.Get().SceneTimeDelta / _uiNewsBoxFadeTime;
			if( _uiNewsBoxPanel.alpha > 1f )	_uiNewsBoxPanel.alpha = 1f;
		}
	}
		
	// -----------------------------------------------------------------------------------------
	

}
}
