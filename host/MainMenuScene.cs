// The main menu: the menu logic with its save-slot list, its panels (shown by animator state) and
// the buttons wired to its handlers; its music, the logo with the piracy checker's pirate look, and the
// news box; the settings (language, graphics, audio) and the sounds and rumble of every control.
using System.Collections.Generic;
using Headliner;
using Headliner.Audio;
using Headliner.UI;
using HeadlinerEp2;
using HeadlinerEp2.UI;
using K;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the whole menu under one canvas, and the order of steps matters. Later steps hand
		/// fields set earlier to other components, and they look up objects by name. That is why
		/// the piracy checker, the settings focus target and MainMenuProps come after the parts
		/// they use.
		/// </summary>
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
			// The save manager sits on its own object and is shared with the menu logic through
			// _SaveGameMan. GameLoader builds a separate one for its scene.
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
			// AnimatorPanels is tied to the same animator that plays "Intro" at start. Each panel
			// below is given a state name, such as "Intro" or "Main", so panel and state names
			// have to stay in step.
			Add<AnimatorPanels>(panels)._Animator = animator;
			Panel(panels, "Intro");
			GameObject main = Panel(panels, "Main");
			menu._btnLoadOrStart = Btn(main, "btnLoadOrStart", "Start", menu, "OnLoadOrStartClick");
			menu._btnContinue = Btn(main, "btnContinue", "Continue", menu, "OnContinueClick");
			Btn(main, "btnSettings", "Settings", menu, "OnSettingsClick");
			Btn(main, "btnCredits", "Credits", menu, "OnCreditsClick");
			Btn(main, "btnQuit", "Quit", menu, "OnQuitClick");
			// The debug room button gets no handler here. Only the button and the scene name
			// "DebugRoom" are handed to the menu logic.
			menu._btnOpenDebugRoom = Btn(main, "btnOpenDebugRoom", "Debug Room");
			menu._DebugRoomSceneName = "DebugRoom";

			GameObject load = Panel(panels, "LoadGame");
			GameObject slots = Obj("Slots", load);
			// A single template slot. Only its Image goes to the menu logic, and its info text and
			// its Load and Delete buttons are left without handlers here.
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
			CSettingsUIMisterManagerMan graphics = GraphicsSettings(settings);
			CAudioSettingsUIMisterManagerMan audio = AudioSettings(settings);
			Button back = Btn(settings, "btnBack", "Back", menu, "OnReturnToMainMenuClick");
			// These are three more persistent listeners on the same Back button. The click that
			// returns to the main menu also calls OnSettingsClosed on the language, graphics and
			// audio settings; for the language setting, that call applies the chosen language.
			back.onClick.AddPersistentListener(language, "OnSettingsClosed");
			back.onClick.AddPersistentListener(graphics, "OnSettingsClosed");
			back.onClick.AddPersistentListener(audio, "OnSettingsClosed");
			// The focus target is found by the name "btnLeft" that LanguageSettings gives its left
			// arrow. If that name changes, Find returns null and .gameObject throws while the
			// scene is being built.
			Add<KOnActivateSelectUIElement>(settings)._TargetObject = language.transform.Find("btnLeft").gameObject;
			MenuFeedback(canvas);

			Add<CMSceneMusicController>(Obj("SceneMusic"), m =>
			{
				// 90 * 44100 = 3,969,000 samples at 44100 Hz makes a 90 s stereo clip. The
				// ambiance below is 30 s, and the pirate music and ambiance are 60 s and 30 s.
				m._MusicClips.Add(AudioClip.Create("MenuTheme", 90 * 44100, 2, 44100, false));
				m._AmbianceClips.Add(AudioClip.Create("MenuAmbiance", 30 * 44100, 2, 44100, false));
				m._DebugLog = true;
			});
			GameObject logo = Obj("Logo", canvas);
			GameObject storeLink = Btn(canvas, "btnStorePage", "Store Page").gameObject;
			Add<CSocialLinkButtonClick>(storeLink)._SocialType = CSocialLinkButtonClick.ESocialType.SteamPage;
			GameObject pirateNotice = Obj("PirateNotice", canvas);
			Txt(pirateNotice, "Text", "Ahoy! This copy sails without a ticket. The presses still roll; if you enjoy the paper, buy it.");
			Add<CSocialLinkButtonClick>(Btn(pirateNotice, "btnBuy", "Buy").gameObject)._SocialType = CSocialLinkButtonClick.ESocialType.SteamPagePirated;
			Add<CMHeadlinerEp2MainMenuPiracyChecker>(logo, p =>
			{
				p._LogoNormalSubtitle = Txt(logo, "SubtitleNormal", "Second Edition").gameObject;
				p._LogoPirateSubtitle = Txt(logo, "SubtitlePirate", "Pirate Edition").gameObject;
				// Both buttons must already be built and stored on the menu earlier in this
				// method; otherwise this list would hold nulls.
				p._ButtonsToDisable = new List<Button> { menu._btnLoadOrStart, menu._btnContinue };
				p._ObjectsToEnable.Add(pirateNotice);
				p._ObjectsToDisable.Add(storeLink);
				p._PirateMusic = AudioClip.Create("PirateTheme", 60 * 44100, 2, 44100, false);
				p._PirateAmbiance = AudioClip.Create("PirateAmbiance", 30 * 44100, 2, 44100, false);
			});

			GameObject news = Obj("NewsBox", canvas);
			Add<CMHeadlinerEp2MainMenuNewsBox>(news, n =>
			{
				n._uiNewsBoxPanel = Add<CanvasGroup>(news);
				n._uiTextToSet = Txt(news, "txtNews", "");
			});
			// This runs last because it finds "Panels/Main/btnQuit" and "PirateNotice" by path,
			// and both exist only once they are built above.
			MainMenuProps(canvas);
		}

		static void GameLoader()
		{
			GameObject loader = Obj("GameLoader");
			CSaveGameMan saves = Add<CSaveGameMan>(loader);
			// The loader scene gets its own save manager, on the loader object itself, handed over
			// through _SaveGameMan.
			Add<CMHeadlinerEp2GameLoader>(loader)._SaveGameMan = saves;
		}
	}
}
