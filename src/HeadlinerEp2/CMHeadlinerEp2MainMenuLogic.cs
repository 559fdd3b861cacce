/*
 * Runs the main menu scene: intro skip, the save slot list, start, continue, load and delete,
 * credits, settings and quit, plus scanline, logo and TV flicker effects. Awake clears leftover
 * scenario state and hides optional panels, and Start builds one row per save slot and the version
 * label. Menu screens are animator states reached by cross-fades. A chosen slot is handed to the
 * game loader through a static field before StartNewGame picks the next scene and fades out.
 * Deleting is two-step, with the slot ID held in _SlotToDelete until confirm or deny.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Headliner;
using K;
using Headliner.Audio;

namespace HeadlinerEp2
{
public class CMHeadlinerEp2MainMenuLogic : CMSceneLogic
{
	public CanvasGroup	_CanvasGroup						= null;
	public Animator		_Animator							= null;
	public RawImage		_ScanlinesImage					= null;
	protected bool		_HasSkippedIntro					= false;
	public Text			_txtVersionInfo					= null;

	[Header("Starting Game Stuff")]	
	public CSaveGameMan _SaveGameMan					= null;
	public Button		_btnLoadOrStart					= null;
	public Button		_btnContinue						= null;
	public Graphic		_tplSaveGameSlot					= null;
	protected Dictionary<Button,string> _SaveGameSlotIDMap = null;

	[Header("Load Game SubMenu")]	
	public GameObject	_LoadGame_MaxSaveSlotsNotice		= null;
	public Button		_LoadGame_StartNewButton			= null;
	
	public Image		_LogoImage						= null; 
	public Sprite		_LogoSheerSprite					= null;
	protected Sprite	_LogoSheerBaseSprite				= null;

	[Header("TV Flicer")]
	public Image		_TVImage							= null;
	public float		_AnimCrossfadeTime				= 0.5f;
	public float		_ScanlinesScrollSpeed				= 0.1f;

	[Header("Logo Sheer")]
	public bool			_LogoSheerEnable					= true;
	public float		_LogoSheerDelay					= 5f;
	/// <summary>
	/// Seconds until the logo next swaps sprite, counted down by scene time; starting at 1 puts the
	/// first swap about a second after load.
	/// </summary>
	protected float		_LogoSheerTimer					= 1f;

	public float		_TVFlickerMin						= 0.1f;
	public float		_TVFlicerMax						= 0.2f;
	public float		_TVFlicerSpeed					= 1f;
	/// <summary>
	/// Seconds until _TVImage's alpha is next re-rolled; refilled by one period of _TVFlicerSpeed.
	/// </summary>
	protected float		_TVFlickerTimer					= 1f;

	/// <summary>
	/// Slot waiting for delete confirmation; empty when none is pending.
	/// </summary>
	protected string	_SlotToDelete						= string.Empty;


	[Header("Tester Survey")]
	public GameObject	_pnlTesterSurvey					= null;
	public string		_TesterSurveyURL					= null;


	[Header("Debug")]
	public string		_DebugRoomSceneName					= null;
	public Button		_btnOpenDebugRoom					= null;

	[Header("Headliner 1 Link")]
	public GameObject	_Headliner1Ad						= null;



	// ------------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();

		K.Log.Msg( "Headliner: NoviNews Main Menu Awakes!" );

		if( _pnlTesterSurvey )			_pnlTesterSurvey.SetActive( false );
		if( _LoadGame_MaxSaveSlotsNotice )	_LoadGame_MaxSaveSlotsNotice.SetActive( false );


		if( _btnOpenDebugRoom ) {
			// The debug room button shows only when config "DEBUG.EnableDebugScreen" is true, with
			// false as the default.
			_btnOpenDebugRoom.gameObject.SetActive( Globals.sCfg.GetBool( "DEBUG.EnableDebugScreen", false ) );
			_btnOpenDebugRoom.onClick.AddListener( ()=> { OpenDebugScreen(); } );
		}

		
		if( _LogoImage ) {
			// Stored so Update can tell which of the two logo sprites is showing and swap back.
			_LogoSheerBaseSprite = _LogoImage.sprite;
		}

		// Scenario info and progress from an earlier session are cleared before the menu shows
		// slots.
		CMScenarioInfo.DestroyScenarioInfoAndProgress();

		// The template row stays hidden; only its clones are shown.
		_tplSaveGameSlot.gameObject.SetActive( false );

		if( _txtVersionInfo ) {
			_txtVersionInfo.text = string.Empty;
		}
			
		// Hide "Headliner 1" if Headliner 1 not finished!
		if( _Headliner1Ad ) {
			// Hidden here; Start shows it again once persistent data reports at least one
			// completed game.
			_Headliner1Ad.SetActive( false );
		}
	}


	public override void Start()
	{
		base.Start();

		//
		//	Starting buttons
		//
		GenerateSaveGameSlotControls();

		if( _txtVersionInfo ) {
			var sName					= string.Empty;


			var sInfo					= CGameBuildInfo.Get()._ScenarioInfoPrefab;
			var isDemo					= CGameBuildInfo.Get()._IsDemo;
			var isTestBuild			= CGameBuildInfo.Get()._IsTesterBuild;

			if( sInfo != null ) {
				sName = sInfo._ScenarioName + " v" + sInfo._ScenarioVersion;
			}
			else {
				sName = "Headliner: NoviNews, v???";
			}

			// This sits inside the version-label block, so without _txtVersionInfo the ad stays
			// hidden from Awake.
			if( _Headliner1Ad && CPersistentData.Get() ) {
				_Headliner1Ad.SetActive(  CPersistentData.Get()._GamesCompleted >= 1 );
			}



			var isPirated			= CGameBuildInfo.Get().IsPirated();


			// Example: name "Name", version "1.2" in a test demo build give "[Name v1.2 TEST
			// DEMO]".
			_txtVersionInfo.text =		"["
										+ sName
										+ ( isTestBuild == false ? string.Empty : " TEST" )
										+ ( isDemo == false ? string.Empty : " DEMO" )
										+ ( isPirated == false ? string.Empty : " Pirate Edition " )
										+ "]";
		}
	}


	// ------------------------------------------------------------------------------

	protected void GenerateSaveGameSlotControls()
	{
		var LoadingPanel				= _btnLoadOrStart.gameObject;
		var ContinuePanel				= _btnContinue.gameObject;

		List<GameObject> toDelete		= new List<GameObject>();
		// Every sibling of the template, left from an earlier build of the list, is gathered first
		// and then destroyed, so the children are not removed while being enumerated; the template
		// itself is kept.
		foreach( Transform c in _tplSaveGameSlot.transform.parent ) {
			if( c != _tplSaveGameSlot.transform ) {
				toDelete.Add( c.gameObject );
			}
		}
		foreach( GameObject c in toDelete ) {
			// Immediate destruction clears old rows before the new clones join the same parent in
			// this call.
			DestroyImmediate( c );
		}

		_SaveGameSlotIDMap		= new Dictionary<Button, string>();
		_SaveGameMan.LoadSlotInfo( true );


		// With no slots the Continue button hides and the main button reads "Start"; otherwise it
		// reads "Load / Start New".
		if( !_SaveGameMan.HasAnySlots() ) {
			ContinuePanel.SetActive( false );

			LoadingPanel.GetChildComponentRecursive<Text>().text		= CMHeadlinerEp2TextPreparer.Get().Prepare( "Start", _CanvasGroup.gameObject.name );

		}
		else {
			ContinuePanel.SetActive( true );

			LoadingPanel.GetChildComponentRecursive<Text>().text		= CMHeadlinerEp2TextPreparer.Get().Prepare( "Load / Start New", _CanvasGroup.gameObject.name );
		}



		// Generate actual save game slots.
		foreach( var slotInfo in _SaveGameMan.GetSlotsSortedByDate() ) {
			// Copied into a local each iteration so each row's click listeners capture their own
			// slot ID.
			var slotID				= slotInfo._SlotID;
			var clone				= Instantiate( _tplSaveGameSlot );

			clone.transform.SetParent( _tplSaveGameSlot.transform.parent );
			// Scale is reset after reparenting so the clone keeps the template's unit scale under
			// the layout parent.
			clone.rectTransform.localScale	= new Vector3( 1, 1, 1 );
			
			var txtSlotInfo		= clone.gameObject.GetChildComponentRecursive<Text>( "txtSlotInfo" );
			var btnLoadSlot		= clone.gameObject.GetChildComponentRecursive<Button>( "btnLoadMe" );
			var btnDelSlot		= clone.gameObject.GetChildComponentRecursive<Button>( "btnDelete" );

			var sOtherText			= string.Empty;
			if( slotInfo._IsPlaythruCompleted ) {
				sOtherText				= CTextPreparer.Get().Prepare( "Completed :D", "uiMainMenu" );
			}
			else {
				sOtherText				= CTextPreparer.Get().Prepare( "Day {1}", "uiMainMenu" );
				// The day shown is one higher than _InGameDay, e.g. 0 displays as "Day 1".
				sOtherText				= sOtherText.Replace( "{1}", string.Empty + (slotInfo._InGameDay+1) );
			}

			txtSlotInfo.text	= "<b>" + slotInfo._PlayerFirstName + " " + slotInfo._PlayerLastName + "</b>\n" +
									sOtherText + "\n" +
									"<i>" + slotInfo._Timestamp + "</i>";
			btnLoadSlot.onClick.AddListener( ()=>{ OnSlotLoadClick( slotID ); } );
			btnDelSlot.onClick.AddListener( ()=>{ OnSlotDeleteClick( slotID ); } );
			clone.gameObject.SetActive( true );
		}


		// 	Apply max save slots.
		var nSlotCount					= _SaveGameMan._SlotList.Count;
		var nMaxSlots					= CGameBuildInfo.Get()._SaveSlotsMax_PC;
			// The config value "GAME.MaxSaveSlots" overrides the build's PC maximum.
			nMaxSlots					= Globals.sCfg.GetInt( "GAME.MaxSaveSlots", nMaxSlots );

		// A max of zero or less means no limit; e.g. max 5 with 5 slots hides Start New and shows
		// the notice.
		var bMaxReached					= ( nMaxSlots > 0 && nSlotCount >= nMaxSlots ) == true;
		_LoadGame_MaxSaveSlotsNotice.SetActive( bMaxReached );
		_LoadGame_StartNewButton.interactable	= !bMaxReached;
		_LoadGame_StartNewButton.gameObject.SetActive( !bMaxReached );


		// Layout is rebuilt at once so the new rows are placed this frame.
		Canvas.ForceUpdateCanvases();
	}
	

	public void OnSlotLoadClick( string inSlotID )
	{
		var si							= _SaveGameMan._SlotList[ inSlotID ];

		K.Log.Msg( "Loading Save Game Slot: " + ( si == null ? "NULL" : si._SlotID + " from " + si._Timestamp ) );

		// The slot is passed on through a static field because this scene is about to be left.
		CMHeadlinerEp2GameLoader._SaveSlotToLoad	= si;
		StartNewGame();
	}


	public void OnSlotDeleteClick( string inSlotID )
	{
		K.Log.Msg( "Attempting to delete Save Game Slot " + inSlotID );

		// Kept until the yes or no handler runs while the animator shows the confirmation screen.
		_SlotToDelete					= inSlotID;

		if( _Animator ) _Animator.CrossFade( "LoadGame_DeleteConfirm", _AnimCrossfadeTime );
	}


	public void OnSlotDeleteYesClick()
	{
		K.Log.Msg( "> Confirmed" );

		_SaveGameMan.DeleteSlot( _SlotToDelete );
		_SlotToDelete					= string.Empty;
		// Rebuilding removes the deleted row and re-applies the slot limit with the new count.
		GenerateSaveGameSlotControls();

		if( _Animator ) _Animator.CrossFade( "LoadGame", _AnimCrossfadeTime );
	}

	public void OnSlotDeleteNoClick()
	{
		K.Log.Msg( "> Denied" );
		
		_SlotToDelete					= string.Empty;

		if( _Animator ) _Animator.CrossFade( "LoadGame", _AnimCrossfadeTime );
	}

	public virtual void OpenDebugScreen()
	{
		// Same cleanup as Awake before switching to the debug room scene.
		CMScenarioInfo.DestroyScenarioInfoAndProgress();

		SceneManager.LoadScene( _DebugRoomSceneName );
	}

	// ------------------------------------------------------------------------------

	public override void LateUpdate()
	{
		base.LateUpdate();

		// Any of these inputs, a left mouse press included, skips the intro, and only once.
		bool ExitIntoMainButton							= 	Inputter.GetButtonUp_ExitOffice() || 
															Inputter.GetButtonUp_Submit() ||
															Inputter.GetButtonUp_Cancel() || 
															Inputter.GetButtonUp_Pause() || 
															Inputter.GetMouseButtonDown( 0 );

		if( _HasSkippedIntro == false ) {
			if( ExitIntoMainButton ) {
				_HasSkippedIntro		= true;
				
				// A zero-length cross-fade jumps straight to "Main".
				if( _Animator ) _Animator.CrossFade( "Main", 0f );
			}
		}
	}
	
	
	public override void Update()
	{
		base.Update();

		if( _Animator ) {
			// The survey panel is turned on whenever the base layer is in "EmptyBase";
			// StartNewGame nulls the reference so this stops.
			if( _Animator.GetCurrentAnimatorStateInfo(0).IsName( "EmptyBase" ) && _pnlTesterSurvey )	{
				_pnlTesterSurvey.SetActive( true );
			}
		}


		if( _ScanlinesImage && _ScanlinesScrollSpeed > 0f ) {
			var uv							= _ScanlinesImage.uvRect;
				// Scrolls the scanline texture by engine time, so the offset keeps growing and the
				// texture wraps.
				uv.y 						+= _ScanlinesScrollSpeed * EngineTimeDelta;
			_ScanlinesImage.uvRect			= uv;
		}


		if( _LogoImage && _LogoSheerEnable ) {
			// The logo alternates: sheer sprite for 0.1–0.3 s, base sprite for 0.1–1.0 times
			// _LogoSheerDelay, e.g. delay 5 gives 0.5–5 s.
			_LogoSheerTimer					-= SceneTimeDelta;

			if( _LogoSheerTimer <= 0f ) {
				if( _LogoImage.sprite == _LogoSheerBaseSprite ) {
					_LogoImage.sprite		= _LogoSheerSprite;
					_LogoSheerTimer			= Random.Range( 0.1f, 0.3f );
				}
				else {
					_LogoImage.sprite		= _LogoSheerBaseSprite;
					_LogoSheerTimer			= ( Random.Range( 0.1f, 1.0f ) * _LogoSheerDelay );
				}
			}
		}

		if( _TVFlicerSpeed > 0f ) {
			_TVFlickerTimer			-= SceneTimeDelta;

			if( _TVFlickerTimer <= 0f ) {
				// The period is added rather than set, keeping the average rate; speed 2 re-rolls
				// alpha every 0.5 s.
				_TVFlickerTimer		+= 1.0f / _TVFlicerSpeed;
				var c					= _TVImage.color;
				c.a					= Random.Range( _TVFlickerMin, _TVFlicerMax );

				_TVImage.color			= c;
			}
		}
	}

	// ------------------------------------------------------------------------------

	public void StartNewGame()
	{
		K.Log.Msg( "Starting new game" );

		if( _CanvasGroup ) {
			// Further clicks are blocked while the fade runs.
			_CanvasGroup.interactable		= false;
		}
		
		
		if( _pnlTesterSurvey ) {
			_pnlTesterSurvey.SetActive( false );
			// Nulled so Update no longer turns the panel back on.
			_pnlTesterSurvey			= null;
		}


		// Precedence: press notice scene, then tester notice scene, else the game loader; only the
		// notice scenes turn _UseSceneLoader off.
		if( CGameBuildInfo.Get()._ShowPressBuildNotice ) {
			_UseSceneLoader				= false;
			_NextScene					= CGameBuildInfo.Get()._PressBuildNoticeSceneName;
		}
		else if( CGameBuildInfo.Get()._IsTesterBuild && CGameBuildInfo.Get()._ShowPreStartTesterNotice ) {
			_UseSceneLoader					= false;
			_NextScene						= CGameBuildInfo.Get()._TesterNoticeSceneName;
		}
		else {
			_NextScene						= CGameBuildInfo.Get()._GameLoaderScene;
		}

		base.FadeOutAndTransitionToNext( null );
	}


	// ------------------------------------------------------------------------------

	public void OnIntroAnimFinished()
	{
		// Shares the skip flag with LateUpdate, so whichever comes first switches to "Main" and
		// the other does nothing.
		if( _HasSkippedIntro == false ) {
			_HasSkippedIntro			= true;

			if( _Animator ) _Animator.CrossFade( "Main", 0f );
		}
	}

	public void OnLoadOrStartClick()
	{
		// With slots the load submenu opens; otherwise a new game starts directly.
		if( _SaveGameMan.HasAnySlots() ) {
			_Animator.CrossFade( "LoadGame", _AnimCrossfadeTime );
		}
		else {
			StartNewGame();
		}
	}

	public void OnContinueClick()
	{
		// May be null; the log shows "NULL" and the value is passed on as it is.
		var si							= _SaveGameMan.GetNewestSlot();
		

		K.Log.Msg( "Continuing Newest Game Slot " + ( si == null ? "NULL" : si._SlotID + " from " + si._Timestamp ) );

		CMHeadlinerEp2GameLoader._SaveSlotToLoad	= si;
		StartNewGame();
	}

	public void OnCreditsClick()
	{
		if( _CanvasGroup ) {
			_CanvasGroup.interactable		= false;
		}


		// Same fade-out path as StartNewGame, aimed at the credits scene.
		_NextScene		= CGameBuildInfo.Get()._CreditsSceneName;
		base.FadeOutAndTransitionToNext( null );
	}

	public void OnSettingsClick()
	{
		_Animator.CrossFade( "Settings", _AnimCrossfadeTime );
	}

	public void OnQuitClick()
	{
		if( _CanvasGroup ) {
			_CanvasGroup.interactable		= false;
		}

		Application.Quit();
	}



	public void OnReturnToMainMenuClick()
	{
		_Animator.CrossFade( "Main", 0.1f );
	}



	public void OnTesterSurveyClick()
	{
		// Opens the survey only when a URL is set.
		if( !string.IsNullOrEmpty( _TesterSurveyURL ) ) {
			Application.OpenURL( _TesterSurveyURL );
		}
	}


}
}
