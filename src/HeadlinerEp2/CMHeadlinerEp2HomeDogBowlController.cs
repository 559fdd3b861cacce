/*
 * Runs the home dog bowl: the food object is shown when the scenario's dog feed is above zero. On
 * use, the bowl either reports that it is full, spends one purchased food item to set feed to 3,
 * or reports that there is no food. Each outcome plays a spoken line and an optional sound, then
 * freezes player input while the player turns toward the bowl; an Invoke ends the freeze.
 */
using Headliner;
using Headliner.Audio;
using UnityEngine;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2HomeDogBowlController : CMBaseBehaviour
	{
		public bool _DebugLog;

		public string _FoodItemID = "dog_food0";
		/// <summary>
		/// Seconds that player input stays blocked after a use.
		/// </summary>
		public float _FreezePlayerDuration = 1f;

		public GameObject _SpeechBubblePrefab;
		public GameObject _BowlGO;
		public GameObject _FoodGO;

		[Header("Player Lines")]
		public string _strBowlFullTextID = "D_HOME_DOGBOWL_FULL";
		public string _strBowlRefilledTextID = "D_HOME_DOGBOWL_REFILLED";
		public string _strBowlEmptyNoFoodTextID = "D_HOME_DOGBOWL_EMPTY";

		[Header("SFX")]
		public AudioClip _sfxBowlFull;
		public AudioClip _sfxBowlRefilled;
		public AudioClip _sfxBowlEmptyNoFood;

		/// <summary>
		/// Set on first use and never cleared here, so the bowl reacts only once per component
		/// lifetime.
		/// </summary>
		protected bool _HasBeenUsed = false;
		/// <summary>
		/// Scene time of the last use, or -1 when idle; a positive value makes OnGameUpdate turn
		/// the player.
		/// </summary>
		protected float _UsedTime = -1f;

		//========================================================
		public override void OnGameStart()
		{
			base.OnGameStart();

			if (_FoodGO) {
				CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
				_FoodGO.SetActive(vars._DogFeed > 0);
			}
		}

		//========================================================
		protected string GetTextIDAndPrepare(string inTextID)
		{
			string localized = CTextTable.Get(inTextID);
			// Looks up the text ID, then localizes and fills tags under the object name "DogBowl".
			return CTextPreparer.Get().Prepare(localized, "DogBowl");
		}

		//========================================================
		public void DogBowlUsed()
		{
			if (_HasBeenUsed)
				return;

			_HasBeenUsed = true;

			CMShopDataState shopData = CMHeadlinerEp2ScenarioProgress.Get().GetComponent<CMShopDataState>();
			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
			if (vars._DogFeed > 0)
			{
				K.Log.Msg("Dog Bowl doesn't need refilling, feed at: " + vars._DogFeed);
				PlayerSay(GetTextIDAndPrepare(_strBowlFullTextID)); // D_HOME_DOGBOWL_FULL

				if (_sfxBowlFull)
					CMSceneMusicController.PlaySFX(_sfxBowlFull);
			}
			else if (shopData.HasPurchased(_FoodItemID))
			{
				// Spends one food item; feed is set to 3 rather than added to.
				shopData.RemovePurchased(_FoodItemID, 1);
				vars._DogFeed = 3;
				PlayerSay(GetTextIDAndPrepare(_strBowlRefilledTextID)); // D_HOME_DOGBOWL_REFILLED
				K.Log.Msg("Dog Bowl refilled to: " + vars._DogFeed);

				if (_sfxBowlRefilled)
					CMSceneMusicController.PlaySFX(_sfxBowlRefilled);

				if (_FoodGO)
					_FoodGO.SetActive(true);
			}
			else
			{
				PlayerSay(GetTextIDAndPrepare(_strBowlEmptyNoFoodTextID)); // D_HOME_DOGBOWL_EMPTY
				K.Log.Msg("Dog Bowl not refilled (no food), feed at: " + vars._DogFeed);

				if (_sfxBowlEmptyNoFood)
					CMSceneMusicController.PlaySFX(_sfxBowlEmptyNoFood);
			}

			_UsedTime = CMSceneLogic.Get().SceneTime;
			CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true); // Freeze!
			// FinishBeingUsed is called by name after the delay to unblock input and reset
			// _UsedTime.
			Invoke("FinishBeingUsed", _FreezePlayerDuration);
		}

		//========================================================
		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			if (_UsedTime > 0f && _BowlGO && CMStreetLogic.PlayerGO)
			{
				CMStreetNPC player = CMStreetLogic.PlayerGO.GetComponent<CMStreetNPC>();
				// Runs each update during the freeze, turning the player step by step toward the
				// bowl.
				player.RotateToIncremental(_BowlGO.transform.position);
			}
		}

		//========================================================
		protected void FinishBeingUsed()
		{
			CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false); // Unfreeze!
			_UsedTime = -1f;
		}

		//========================================================
		protected void PlayerSay(string inStr)
		{
			CMStreetChatterDialogue.SpawnAndStartDialogue(inStr, CMStreetLogic.PlayerGO, _SpeechBubblePrefab);
		}
	}
}
