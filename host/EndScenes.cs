// The end of the game: the end screen (the story typed; the share, review or plain buttons after it;
// the achievements it sets and the end-game ping), the unlocks screen, the credits, a demo's end, and
// the death the mugging ends in when the police can't save the player.
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void EndScreen()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiEndScreen");
			Add<Canvas>(canvas);
			// The save manager sits on its own object and is handed to the logic, which has
			// _SaveGameOnEnd set.
			CSaveGameMan saves = Add<CSaveGameMan>(Obj("SaveGameMan"));
			Text story = Txt(canvas, "txtStory", "");
			// Letters type at 0.03 s each, and the story stays on screen after typing ends.
			Add<CMTypingTextDisplay>(canvas, t => { t._uiText = story; t._LetterDuration = 0.03f; t._ClearOnFinish = false; });
			// The logic is created before the button panels because each Btn needs it as its click
			// target; the panels are assigned to its fields afterwards, once they exist.
			CMHeadlinerEp2EndScreenSceneLogic logic = Add<CMHeadlinerEp2EndScreenSceneLogic>(canvas, l =>
			{
				l._SaveGameMan = saves;
				l._SaveGameOnEnd = true;
				l._NextScene = "EndScreen_Unlocks";
				l._ScreenFaderPrefab = ScreenFaderPrefab();
			});
			// Each of the three panels has its own Continue button wired to
			// EndScreenContinueToNextScene, so whichever panel the logic shows can move on.
			GameObject share = Panel(canvas, "ShareButtons");
			Btn(share, "btnShare", "Share your story", logic, "OnShareClick");
			Btn(share, "btnContinue", "Continue", logic, "EndScreenContinueToNextScene");
			logic._TwitterShareButtonsPanel = share;
			GameObject review = Panel(canvas, "ReviewButtons");
			Btn(review, "btnReview", "Write a review", logic, "OnReviewOnSteamClick");
			Btn(review, "btnContinue", "Continue", logic, "EndScreenContinueToNextScene");
			logic._ReviewOnSteamButtonsPanel = review;
			logic._DefaultButtonPanel = Panel(canvas, "DefaultButtons");
			Btn(logic._DefaultButtonPanel, "btnContinue", "Continue", logic, "EndScreenContinueToNextScene");

			// The evaluator's children are named by script expressions: the two "true" children
			// carry game_completed (unlock) and games_completed (stat value 1), and good_dog needs
			// an adopted dog that did not run away.
			GameObject achievements = Obj("Achievements");
			Add<CMChildrenScriptEvaluator>(achievements);
			Achievement(achievements, "true", "game_completed", COnActivateSetAchievement.EActionType.Unlock);
			Achievement(achievements, "true", "games_completed", COnActivateSetAchievement.EActionType.SetStatValue, 1);
			Achievement(achievements, "_DogAdopted==1&&_DogRanAway==0", "good_dog", COnActivateSetAchievement.EActionType.Unlock);
			Add<CMOnActivatePingster_EndGame>(Obj("PingEndGame"))._EventID = "end_game";
		}

		/// <summary>An achievement call set on an object that the day's script enables.</summary>
		static void Achievement(GameObject scripts, string script, string id, COnActivateSetAchievement.EActionType action, int value = 0)
		{
			// The child's name holds the script; unlock calls leave the stat value at its default
			// of 0.
			Add<COnActivateSetAchievement>(Obj(script, scripts), a => { a._AchievementID = id; a._Action = action; a._StatValue = value; });
		}

		static void EndScreen_Unlocks()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiEndScreenUnlocks");
			Add<Canvas>(canvas);
			CMEndScreenUnlocksSceneLogic logic = Add<CMEndScreenUnlocksSceneLogic>(canvas, l => { l._NextScene = "Credits"; l._ScreenFaderPrefab = ScreenFaderPrefab(); });
			Txt(canvas, "txtUnlocked", "Unlocked: a new character to play in your next game.");
			Btn(canvas, "btnContinue", "Continue", logic, "OnContinueClick");
		}

		static void Credits()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiCredits");
			Add<Canvas>(canvas);
			// The credits scroll at 40 and do not need scenario info to run.
			CMCreditsSceneLogic logic = Add<CMCreditsSceneLogic>(canvas, l =>
			{
				l._CreditsSource = Data("credits.txt");
				l._CreditsText = Txt(canvas, "txtCredits", "");
				l._CreditsScrollSpeed = 40f;
				l._RequireScenarioInfo = false;
				l._NextScene = "MainMenu";
				l._ScreenFaderPrefab = ScreenFaderPrefab();
			});
			Btn(canvas, "btnReturn", "Return", logic, "OnReturnToMainMenuClick");
		}

		static void PlayerMuggedToDeath()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiPlayerMuggedToDeath");
			Add<Canvas>(canvas);
			// No next scene is set here; the button below passes "MainMenu" as the argument of
			// FadeOutAndTransitionToNext.
			CMSceneLogic logic = Add<CMSceneLogic>(canvas, l => { l._SetAsReady = true; l._ScreenFaderPrefab = ScreenFaderPrefab(); });
			Txt(canvas, "txtDeath", "You were mugged to death on the street, and no one came to help.");
			Btn(canvas, "btnMainMenu", "Main menu").onClick.AddPersistentListener(logic, "FadeOutAndTransitionToNext", "MainMenu");
		}

		static void EndScreen_Demo()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiDemoEnd");
			Add<Canvas>(canvas);
			Text thanks = Txt(canvas, "txtThanks", "");
			// _AutoStart starts the typing on its own, with no call from the logic.
			Add<CMTypingTextDisplay>(canvas, t =>
			{
				t._uiText = thanks;
				t._AutoStart = true;
				t._Text = new[] { "", "Thank you for playing the demo, [PlayerFirstName]!", "The full game has two weeks of news to stamp." };
				t._LetterDuration = 0.03f;
				t._ClearOnFinish = false;
			});
			GameObject buttons = Obj("Buttons", canvas);
			CMHeadlinerEp2DemoEndSceneLogic logic = Add<CMHeadlinerEp2DemoEndSceneLogic>(canvas, l =>
			{
				// The Buttons object is made before the logic so its Image can serve as the
				// container, while the buttons themselves are added after the logic they call.
				l._ButtonsContainer = Add<Image>(buttons);
				l._SurveyURL = "http://game-site.example/demo-survey";
				l._NextScene = "MainMenu";
				l._ScreenFaderPrefab = ScreenFaderPrefab();
			});
			Btn(buttons, "btnTwitter", "Follow us", logic, "OnFollowTwitterClicked");
			Btn(buttons, "btnStorePage", "Store page", logic, "OnCheckSteamPageClicked");
			Btn(buttons, "btnContinue", "Continue", logic, "OnContinueClicked");
		}
	}
}
