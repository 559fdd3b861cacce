/*
 * Scene logic for the screen shown at the start of each day. It shows a localized game-saved
 * message and types out either a first-day message or a day counter with the weekday. Once typing
 * finishes, it loads _NextScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2DayStartLogic : Headliner.CMSceneLogic {
		[Header("Day Start Refs")]
		public Text _txtGameSaved;
		protected Headliner.CMTypingTextDisplay _myTyper;

		[Header("Stringlings")]
		public string _DayOfWeekTextID = "T_DAYSTART_DAYS";
		public string _FirstDayTextID = "T_DAYSTART_FIRST_DAY_MSG";
		public string _DayCounterTextID = "T_DAYSTART_DAYCOUNTER";
		public string _GameSavedMessageTextID = "T_DAYSTART_GAMESAVED";


		protected const string cLocObjName = "DayStart";

		public static CMHeadlinerEp2DayStartLogic Get() {
			return (CMHeadlinerEp2DayStartLogic)Headliner.CMSceneLogic.sInstance;
		}
		
		public override void Start() {
			base.Start();
			_IsReady = true;
		}


		public override void OnGameStart() {
			base.OnGameStart();

			Headliner.CTextPreparer preparer = Headliner.CTextPreparer.Get();

			_IsReady = true;

			_txtGameSaved.text = preparer.Prepare(Headliner.CTextTable.Get(_GameSavedMessageTextID), cLocObjName);

			_myTyper = GetComponent<Headliner.CMTypingTextDisplay>();
			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
			CMHeadlinerEp2ScenarioInfo info = CMHeadlinerEp2ScenarioInfo.Get();

			string[] txtToType = null;
			// Day 0 gets the first-day message; the typer receives an empty first entry followed
			// by the text.
			if (vars._CurrentDay == 0) {
				txtToType = new string[] {
					string.Empty,
					preparer.Prepare(Headliner.CTextTable.Get(_FirstDayTextID), cLocObjName)
				};
			} else {
				string dayCounter = preparer.Prepare(Headliner.CTextTable.Get(_DayCounterTextID), cLocObjName);

				// The counter is 1-based for display, so _CurrentDay 2 shows as day 3.
				dayCounter = dayCounter.Replace("{1}", (vars._CurrentDay + 1).ToString());

				string[] daysOfTheWeek = Headliner.CTextTable.GetBrokenByLine(_DayOfWeekTextID);
				// The weekday index wraps over the lines of the weekday text; current day 3, start
				// day 5 and 7 lines give 8 % 7 = 1. A negative sum leaves a negative remainder in
				// C#, which the range check logs instead of indexing.
				int currentDayOfTheWeek = (vars._CurrentDay + info._StartDayOfTheWeek) % daysOfTheWeek.Length;
				if (currentDayOfTheWeek < 0 || currentDayOfTheWeek >= daysOfTheWeek.Length) {
					K.Log.Error ("Day Start has ninvliad weekday: " + currentDayOfTheWeek + " with current day " + vars._CurrentDay + ", starting day " + info._StartDayOfTheWeek + " and weekdays " + daysOfTheWeek.Length);
				} else {
					dayCounter += "\n" + preparer.Prepare (daysOfTheWeek [(vars._CurrentDay + info._StartDayOfTheWeek) % daysOfTheWeek.Length], cLocObjName);
				}

				txtToType = new string[] {
					string.Empty,
					dayCounter
				};
			}
			_myTyper.StartTyping(txtToType);
			// Finishing the typed text triggers the scene load through OnTextFinished.
			_myTyper.OnFinished += OnTextFinished;
		}

		public override void Update() {
			base.Update();
		}


		public void OnTextFinished() {
			AdvanceToNextScene();
		}


		public void AdvanceToNextScene() {
			SceneManager.LoadScene(_NextScene);
		}
	}
}
