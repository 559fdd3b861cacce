/*
 * Runs a dog-naming form while a cutscene holds player input. The finish button copies the entered
 * name, gender toggle and age slider into the shared episode-two scenario vars, then destroys its
 * own object.
 */
using UnityEngine;
using UnityEngine.UI;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2DogNamerLogic : CMBaseBehaviour
	{
		[Header("Refs")]
		public InputField	_txtName;
		public Toggle		_chkGenderMale;
		public Text			_lblAgeDisplay;
		public Slider		_sldAge;
		
		
		public bool			_BlockPlayerInput = true;

		public override void OnGameStart()
		{
			//Make sure player is paused when playing cutscene logic
			if(_BlockPlayerInput && CMSceneLogic.sInstance != null)
				CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true);
		}

		public override void OnGameUpdate()
		{
			if(_sldAge && _lblAgeDisplay) {
				_lblAgeDisplay.text = _sldAge.value.ToString();
			}
		}

		public override void OnGameDestroy()
		{
			//Unblock player input
			if(_BlockPlayerInput && CMSceneLogic.sInstance != null)
				CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);
			
			base.OnGameDestroy();
		}

		public void OnFinishedButtonClick()
		{
			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
			
			vars._DogWasNamed = true;
			vars._DogName = _txtName.text;
			vars._DogIsMale = _chkGenderMale.isOn;
			// Rounds rather than truncates: a slider at 3.6 stores 4, while the label above shows
			// the raw 3.6.
			vars._DogAge = (int)Mathf.Round(_sldAge.value);

			Destroy(this.gameObject);
		}
	}
}
