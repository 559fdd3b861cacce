// The debug screen (the scenario's _DebugScreenPrefab, opened by the pause menu's and the conversation
// tester's debug buttons): a row per public scenario var from its hidden templates (a field, a checkbox or
// a dropdown beside the var's name), the scene selector with its jump, the persistent data's log text, and
// the buttons to reset persistent data, clear achievements and close (writing the rows back).
using System.Collections.Generic;
using Headliner.Debug;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static readonly List<string> sDebugJumpScenes = new List<string> { "MainMenu", "PlayerCreate", "DayAdvance", "DayStart", "BossOffice", "Office", "Street", "DebugRoom" };

		public static GameObject DebugScreenPrefab()
		{
			GameObject screen = Engine.NewPrefab("uiDebugScreen");
			Add<Canvas>(screen);
			CDebugScreen debug = Add<CDebugScreen>(screen);
			Txt(screen, "txtTitle", "Debug");
			debug._ContentContainer = Obj("Vars", screen);
			debug._txtPersistentData = Txt(screen, "txtPersistentData", "");

			GameObject jump = Obj("Jump", screen);
			debug._SceneSelector = DebugDropdown(jump, "SceneSelector");
			debug._SceneSelector.AddOptions(sDebugJumpScenes);
			Btn(jump, "btnJump", "Jump to Scene", debug, "JumpToScene");
			Btn(screen, "btnResetPersistentData", "Reset Persistent Data", debug, "ResetPersistentData");
			Btn(screen, "btnClearAchievements", "Clear Achievements", debug, "ClearAchievements");
			Btn(screen, "btnClose", "Close", debug, "CloseScreen");

			GameObject templates = Panel(screen, "Templates", false);
			debug._tplControlCaption = Txt(templates, "tplControlCaption", "");
			debug._tplTextArea = DebugRow(templates, "tplTextArea");
			Field(debug._tplTextArea.gameObject, "Value", "");
			debug._tplCheckbox = DebugRow(templates, "tplCheckbox");
			GameObject check = Obj("Value", debug._tplCheckbox.gameObject);
			Add<Image>(check);
			Add<Toggle>(check);
			debug._tplDropdown = DebugRow(templates, "tplDropdown");
			DebugDropdown(debug._tplDropdown.gameObject, "Value");
			return screen;
		}

		/// <summary>A row template: its frame, and the var's name on the left ("Label"); the control goes beside it ("Value").</summary>
		static Graphic DebugRow(GameObject parent, string name)
		{
			Image frame = Add<Image>(Obj(name, parent));
			Txt(frame.gameObject, "Label", "");
			return frame;
		}

		static Dropdown DebugDropdown(GameObject parent, string name)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Dropdown dropdown = Add<Dropdown>(go);
			dropdown.captionText = Txt(go, "Label", "");
			return dropdown;
		}
	}
}
