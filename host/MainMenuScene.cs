// The main menu: the menu logic with its save-slot list, its panels (shown by animator state) and
// the buttons wired to its handlers.
using Headliner;
using HeadlinerEp2;
using HeadlinerEp2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void MainMenu()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiMainMenu");
			Add<Canvas>(canvas);
			Add<CMCanvasTextPreparer>(canvas);
			CanvasGroup group = Add<CanvasGroup>(canvas);
			Animator animator = Add<Animator>(canvas);
			animator.stateLength = 3f;
			animator.Play("Intro");
			CSaveGameMan saves = Add<CSaveGameMan>(Obj("SaveGameMan"));
			CMHeadlinerEp2MainMenuLogic menu = Add<CMHeadlinerEp2MainMenuLogic>(canvas);
			menu._CanvasGroup = group;
			menu._Animator = animator;
			menu._SaveGameMan = saves;
			menu._SetAsReady = true;
			menu._RequireScenarioInfo = false;
			menu._txtVersionInfo = Txt(canvas, "txtVersionInfo", "");
			menu._TVImage = Add<Image>(Obj("TV", canvas));

			GameObject panels = Obj("Panels", canvas);
			Add<AnimatorPanels>(panels)._Animator = animator;
			Panel(panels, "Intro");
			GameObject main = Panel(panels, "Main");
			menu._btnLoadOrStart = Btn(main, "btnLoadOrStart", "Start", menu, "OnLoadOrStartClick");
			menu._btnContinue = Btn(main, "btnContinue", "Continue", menu, "OnContinueClick");
			Btn(main, "btnSettings", "Settings", menu, "OnSettingsClick");
			Btn(main, "btnCredits", "Credits", menu, "OnCreditsClick");
			Btn(main, "btnQuit", "Quit", menu, "OnQuitClick");

			GameObject load = Panel(panels, "LoadGame");
			GameObject slots = Obj("Slots", load);
			GameObject slot = Obj("tplSaveGameSlot", slots);
			menu._tplSaveGameSlot = Add<Image>(slot);
			Txt(slot, "txtSlotInfo", "");
			Btn(slot, "btnLoadMe", "Load");
			Btn(slot, "btnDelete", "Delete");
			menu._LoadGame_StartNewButton = Btn(load, "btnStartNew", "Start New", menu, "StartNewGame");
			menu._LoadGame_MaxSaveSlotsNotice = Obj("MaxSaveSlotsNotice", load);
			Txt(menu._LoadGame_MaxSaveSlotsNotice, "Text", "All save slots are in use.");
			Btn(load, "btnBack", "Back", menu, "OnReturnToMainMenuClick");

			GameObject confirm = Panel(panels, "LoadGame_DeleteConfirm");
			Txt(confirm, "Text", "Delete this save?");
			Btn(confirm, "btnYes", "Yes", menu, "OnSlotDeleteYesClick");
			Btn(confirm, "btnNo", "No", menu, "OnSlotDeleteNoClick");

			GameObject settings = Panel(panels, "Settings");
			CHeadlinerEp2LanguageSettingsUI language = LanguageSettings(settings);
			Btn(settings, "btnBack", "Back", menu, "OnReturnToMainMenuClick").onClick.AddPersistentListener(language, "OnSettingsClosed");
		}

		static void GameLoader()
		{
			GameObject loader = Obj("GameLoader");
			CSaveGameMan saves = Add<CSaveGameMan>(loader);
			Add<CMHeadlinerEp2GameLoader>(loader)._SaveGameMan = saves;
		}
	}
}
