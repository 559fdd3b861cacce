// The notice scenes a tester or press build shows before a new game: the notice and its start button,
// which goes on to the game loader (CMHeadlinerEp2TesterNoticeLogic serves both).
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	public static partial class Scenes
	{
		static void TesterNotice()
		{
			Notice("uiTesterNotice", "Thank you for testing! This build is unfinished: please report anything that goes wrong.");
		}

		static void PressNotice()
		{
			Notice("uiPressNotice", "This is a preview build for the press. Some parts are unfinished.");
		}

		static void Notice(string name, string text)
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj(name);
			Add<Canvas>(canvas);
			CMHeadlinerEp2TesterNoticeLogic logic = Add<CMHeadlinerEp2TesterNoticeLogic>(canvas);
			logic._SetAsReady = true;
			logic._RequireScenarioInfo = false;
			Txt(canvas, "txtNotice", text);
			Btn(canvas, "btnStart", "Start", logic, "OnStartButtonClick");
		}
	}
}
