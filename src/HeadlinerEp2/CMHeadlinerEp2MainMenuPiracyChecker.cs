/*
 * Waits a few frames after load, then, if the build reports itself pirated or _SpoofPirated is
 * set, swaps the logo subtitle, can make listed buttons non-interactive, changes music and
 * ambiance, and toggles listed objects. Awake hides the pirate subtitle and the objects to enable
 * beforehand, so a normal build keeps the menu as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Headliner;
using Headliner.Audio;


namespace HeadlinerEp2
{
public class CMHeadlinerEp2MainMenuPiracyChecker : MonoBehaviour
{
	public bool				_SpoofPirated		= false;

	[Header("Objects")]
	public GameObject			_LogoNormalSubtitle		= null;
	public GameObject			_LogoPirateSubtitle		= null;

	[Header("STart buttons")]
	public bool				_DisableStartButtons	= false;
	public List<Button>		_ButtonsToDisable		= new List<Button>();

	[Header("Objects To Toggle")]
	public List<GameObject>	_ObjectsToEnable		= new List<GameObject>();

	public List<GameObject>	_ObjectsToDisable		= new List<GameObject>();

	[Header("Audio")]
	public AudioClip			_PirateMusic			= null;
	public AudioClip			_PirateAmbiance			= null;

	protected bool			_CalledRealStart		= false;



	/// <summary>
	/// Counted down once per Update; e.g. 5 means RealStart runs on the sixth Update.
	/// </summary>
	public int				_DelayInFrames			= 5;
	
	void Awake()
	{
		if( _LogoPirateSubtitle ) 	_LogoPirateSubtitle.SetActive( false );

		foreach( var sObj in _ObjectsToEnable ) {
			if( sObj ) 			sObj.SetActive( false );
		}
	}

	void Update()
	{
		if( _DelayInFrames > 0 ) {
			--_DelayInFrames;
			return;
		}

		// The flag makes RealStart run only once.
		if( !_CalledRealStart ) {
			_CalledRealStart			= true;
			RealStart();
		}
	}
	
	protected void RealStart()
	{
		if( _SpoofPirated == false && CGameBuildInfo.Get().IsPirated() == false ) return;

			if( _LogoNormalSubtitle ) 		_LogoNormalSubtitle.SetActive( false );
			if( _LogoPirateSubtitle ) 		_LogoPirateSubtitle.SetActive( true );

			if( _DisableStartButtons) {
				foreach( var sBtn in _ButtonsToDisable ) {
					if( sBtn ) {
						sBtn.interactable = false;
					}
				}
			}

			if( _PirateMusic ) {
				// The playlist is replaced, then advanced to its next track.
				CMSceneMusicController.Get().PlayListChange( _PirateMusic );
				CMSceneMusicController.PlayNextMusic();
			}
			if( _PirateAmbiance ) {
				CMSceneMusicController.ChangeAmbiance( _PirateAmbiance );
			}

			foreach( var sObj in _ObjectsToEnable ) {
				if( sObj ) 			sObj.SetActive( true );
			}
			foreach( var sObj in _ObjectsToDisable ) {
				if( sObj ) 			sObj.SetActive( false );
			}
	}
}
}
