/*
 * Keeps a scene's money readout and character display names in step with the saved scenario
 * variables. Awake copies the current money into _MoneyPrevious and sets the dog, player and
 * _HenriCharacter name texts from the progress vars. Each game update then shows _MoneyPrevious,
 * compares it with the live amount, plays a sound and an animator state showing the difference,
 * and advances _MoneyPrevious. Because the label is written before the compare, a change reaches
 * the label one update after its effect plays.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;

using Fungus;

using Headliner;
using Headliner.Audio;



namespace HeadlinerEp2
{
public class CMHeadlinerEp2FungusEnvironmentController : CMFungusEnvironmentController
{
	// ---------------------------------------------------------------------------
	[Header("Moneys")]
	public Text		_txtMoney					= null;
	public AudioClip	_sfxMoneyAdded			= null;
	public AudioClip	_sfxMoneyRemoved			= null;
	public Text		_txtMoneyAdded			= null;
	public Text		_txtMoneyRemoved			= null;

	/// <summary>
	/// Taken from this same object in Awake; the money effects cross-fade it to the states
	/// "MoneyAdded" and "MoneyRemoved".
	/// </summary>
	protected Animator _myAnimator				= null;
	/// <summary>
	/// Last money value seen; its difference from the live value decides which effect plays and the
	/// amount it shows.
	/// </summary>
	protected int		_MoneyPrevious			= 0;
	public bool		_PlayMoneyChangeEffects	= true;


	[Header("NameChanger")]
	public Character _DogCharacter			= null;
	public Character _PlayerCharacter		= null;
	public Character _HenriCharacter			= null;


	// ---------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();

		//
		//	Finding things.
		//
		if( _txtMoney ) {
			_txtMoney.text = string.Empty;
		}

		var sv					= CMHeadlinerEp2ScenarioProgress.Get().Vars;
		_MoneyPrevious			= sv._Money;
		
		_myAnimator				= GetComponent<Animator>();


		//
		//	This handles the dog's clean-name, and player's name.
		//
		if( _DogCharacter && sv._DogWasNamed ) 	_DogCharacter.SetStandardText( sv._DogName );
		if( _PlayerCharacter ) 					_PlayerCharacter.SetStandardText( sv._PlayerFirstName );
		// The name stays hidden as "??????" while _miscHoboHelped is 1 or less, e.g. 0 or 1 hide
		// it and 2 leaves the normal name.
		if( _HenriCharacter && sv._miscHoboHelped <= 1 )	_HenriCharacter.SetStandardText( "??????" );
	}
	

	public override void OnGameUpdate()
	{
		base.OnGameUpdate();

		var scActive				= CMFungusFlowchartController.CurrentConvo;
		// While the active conversation hides money, the label is blanked and neither the effects
		// nor _MoneyPrevious move, so a change made meanwhile plays its effect once money shows
		// again.
		if( scActive != null && scActive._ShowMoney == false ) {
			_txtMoney.text		= string.Empty;
			
			return;
		}

		var sCurrency			= CMHeadlinerEp2ScenarioInfo.Get().CurrencySymbol;
		var sp					= CMHeadlinerEp2ScenarioProgress.Get();
		var sv					= sp.Vars;

		if( _txtMoney )		_txtMoney.text = _MoneyPrevious + sCurrency;

		if( _PlayMoneyChangeEffects ) {
			if( 	sv._Money > _MoneyPrevious ) {
				if( _sfxMoneyAdded )			CMSceneMusicController.PlayUISFX( _sfxMoneyAdded );

				// Example: previous 40, live 65 and currency symbol "$" give "+25$"; the symbol
				// follows the number.
				_txtMoneyAdded.text		= "+" + ( sv._Money - _MoneyPrevious ) + sCurrency;
				_myAnimator.CrossFade( "MoneyAdded", 0.1f );
			}
			else if( sv._Money < _MoneyPrevious ) {
				if( _sfxMoneyRemoved )			CMSceneMusicController.PlayUISFX( _sfxMoneyRemoved );

				_txtMoneyRemoved.text	= "-" + ( _MoneyPrevious - sv._Money ) + sCurrency;
				_myAnimator.CrossFade( "MoneyRemoved", 0.1f );
			}
		}

		// Advanced whether or not effects play, so the shown amount catches up on the next update.
		_MoneyPrevious			= sv._Money;
	}
}
}
