/*
 * Tests the debug tools in two ways: through a separate host run driven by a script, and in this
 * process against a new game's vars. For the host runs, the key config turns the tools on, and
 * each "screen" command in a run's log begins a dump with "scene: ", so splitting the log on that
 * text puts the dumps at indexes 1, 2 and so on. Row works out a var's control path from the vars
 * type's fields, so the scripts can type into or set a row by var name. In this process,
 * OpenScreen and Value reach the same rows through the screen's content container.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Headliner;
using Headliner.Debug;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The debug tools, with DEBUG.EnableDebugScreen set: the debug screen from the street's pause menu
	/// or the debug room's button, the room's var controls, its conversation tester and its way back to the menu.</summary>
	public class DebugToolsTests
	{
		/// <summary>
		/// Config text passed to HostRun; without it, the last part of the first test shows that
		/// the pause menu's debug button is absent.
		/// </summary>
		const string Key = "[DEBUG]\nEnableDebugScreen = 1\n";
		/// <summary>
		/// These scripts are written with a backslash and an n between commands, unlike the
		/// in-process script in HomeTests, which splits on real newlines.
		/// </summary>
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\n";
		const string ToRoom = "seconds 16\\nclick uiMainMenu/Panels/Main/btnOpenDebugRoom\\nseconds 1\\n";
		const string Screen = "uiDebugScreen(Clone)/";
		const string Tester = "uiConvoTester/";

		/// <summary>The debug screen's row of a var (the rows come in the vars' field order, one template each kind).</summary>
		static string Row(string inVar)
		{
			// Each var kind maps to one row template: bool to a checkbox, any enum to a dropdown,
			// every other type to a text area.
			Func<FieldInfo, string> kind = f => f.FieldType == typeof(bool) ? "tplCheckbox" : f.FieldType.IsEnum ? "tplDropdown" : "tplTextArea";
			FieldInfo[] fields = typeof(CMHeadlinerEp2ScenarioVars).GetFields();
			// First throws if the vars type has no public field of that name, so a misspelt var
			// fails the test here and not on a missing path.
			FieldInfo field = fields.First(f => f.Name == inVar);
			// The index is 1-based among rows of the same template and assumes the screen adds
			// rows in the order GetFields returns. For example, if two text-area fields come
			// before _Money, n is 3 and the path ends in "tplTextArea(Clone)[3]/Value".
			int n = fields.TakeWhile(f => f != field).Count(f => kind(f) == kind(field)) + 1;
			return Screen + "Vars/" + kind(field) + "(Clone)[" + n + "]/Value";
		}

		[Fact]
		public void ThePauseMenusDebugScreenWritesTheVarsBackJumpsByNameAndResetsPersistentData()
		{
			// The prefs file is written before the run, so the screen opens with a persistent
			// value of 2 that the reset button can be seen to clear.
			HostRun host = new HostRun(Key);
			string prefs = Path.Combine(host.Dir, "persistent", "playerprefs.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(prefs));
			File.WriteAllText(prefs, "HEADLINER_PERSISTENT__GamesCompleted=2\n");
			string log = host.Run(ToStreet + "press Pause\\nseconds 1.5\\nclick uiPauseMenu(Clone)/Main/btnOpenDebugScreen\\nscreen\\n"
				+ "type " + Row("_Money") + " 500\\nset " + Row("_DogAdopted") + " true\\nclick " + Screen + "btnResetPersistentData\\n"
				+ "click " + Screen + "btnClearAchievements\\nclick " + Screen + "btnClose\\nclick uiPauseMenu(Clone)/Main/btnOpenDebugScreen\\nscreen\\n"
				+ "set " + Screen + "Jump/SceneSelector DebugRoom\\nclick " + Screen + "Jump/btnJump\\nseconds 1\\nscreen\\n");
			// screens[1] is the screen as first opened, screens[2] the screen after it was closed
			// and reopened, and screens[3] the debug room after the jump.
			string[] screens = log.Split("scene: ");
			Assert.Contains("> _GamesCompleted = 2", screens[1]);
			Assert.Contains("Headliner: Reset Persisitent Data", log);
			Assert.Contains("Attempting to clear all achievemets...", log);
			// The 500 typed before Close shows up again on reopen, so Close wrote the row back
			// into the var and the reopened screen read it from there.
			Assert.Matches(@"Label: _Money\n.*/Value/Text: 500\n", screens[2]);
			Assert.Contains("> _GamesCompleted = 0", screens[2]);
			// The reset also removes the key from the prefs file on disk, not only from the shown
			// value.
			Assert.DoesNotContain("GamesCompleted", File.ReadAllText(prefs));
			Assert.Contains("Jumping to DebugRoom", log);
			Assert.StartsWith("DebugRoom", screens[3]);
			// The debug room's own controls read the values the screen wrote: the money slider's
			// label and the dog toggle's label.
			Assert.Contains("uiScenarioVars/sldMoney/ScenarioVarLabel: Money: 500", screens[3]);
			Assert.Contains("uiScenarioVars/tglDogAdopted/ScenarioVarLabel: Dog adopted: True", screens[3]);

			// A host run without the config key; the host logs the click as having no target, and
			// no debug screen appears.
			log = new HostRun().Run(ToStreet + "press Pause\\nseconds 1.5\\nclick uiPauseMenu(Clone)/Main/btnOpenDebugScreen\\nscreen\\n");
			Assert.Contains("Host: nothing took: click uiPauseMenu(Clone)/Main/btnOpenDebugScreen", log);
			Assert.DoesNotContain("uiDebugScreen", log);
		}

		[Fact]
		public void TheRoomsSliderSetsItsVarAndFollowsItWhenTheVarChanges()
		{
			// The slider sets the var before the screen opens, and the screen's typed value then
			// reaches the slider's label after Close.
			string log = new HostRun(Key).Run(ToRoom + "set uiScenarioVars/sldMoney 250\\nclick " + Tester + "btnOpenDebugScreen\\nscreen\\n"
				+ "type " + Row("_Money") + " 400\\nclick " + Screen + "btnClose\\nscreen\\n");
			string[] screens = log.Split("scene: ");
			Assert.Matches(@"Label: _Money\n.*/Value/Text: 250\n", screens[1]);
			Assert.Contains("sldMoney/ScenarioVarLabel: Money: 250", screens[1]);
			Assert.Contains("sldMoney/ScenarioVarLabel: Money: 400", screens[2]);
		}

		[Fact]
		public void TheConvoTesterStartsEachListedConversationAndHidesWhileItPlays()
		{
			// Clicks the list's convo button, dumps the screen while the talk runs, then presses
			// the mouse twice to go through the talk's two lines.
			string Play(string inList) { return "click " + Tester + inList + "/tplConvoButton(Clone)\\nscreen\\npress Mouse0\\npress Mouse0\\nseconds 2\\n"; }
			// Gives six dumps: [1] the room at rest, [2] to [5] one during each conversation, and
			// [6] after the last.
			string log = new HostRun(Key).Run(ToRoom + "screen\\n" + Play("BroConvos") + Play("EvieConvos") + Play("RudyConvos") + Play("MiscConvos") + "screen\\n");
			string[] screens = log.Split("scene: ");
			foreach (string convo in new[] { "convoBroFavor", "convoEvieCoffee", "convoRudyPatrol", "convoNeighbour" })
				Assert.Contains("/tplConvoButton(Clone)/Text: " + convo, screens[1]);
			Assert.Contains("Say: Bro: Could you pick something up for me?\n> screen", log);
			// While a conversation plays, no line of the dump starts with the tester's path, so
			// the tester is hidden.
			Assert.DoesNotContain("\n" + Tester, screens[2]);
			// The first mouse press brings the talk's second line; the second press gives no Say,
			// and the next command follows.
			Assert.Contains("> press Mouse0\nSay: Bro: Here, for your trouble.\n> press Mouse0\n> seconds 2\n> click", log);
			Assert.Contains("Say: Evie: Coffee after work?", log);
			Assert.Contains("Say: Rudy: Move along, citizen.", log);
			Assert.Contains("> press Mouse0\nSay: Neighbour: Mind the police on the corner.\n> press Mouse0\n> seconds 2\n> screen", log);
			// After the last conversation the tester is shown again, with its debug screen button.
			Assert.Contains(Tester + "btnOpenDebugScreen/Text: Debug Screen", screens[6]);
			Assert.Contains("sldMoney/ScenarioVarLabel: Money: 20", screens[6]);
		}

		[Fact]
		public void TheRoomsDoorReturnsToTheMainMenu()
		{
			string log = new HostRun(Key).Run(ToRoom + "click MainMenuDoor\\nseconds 1\\nscreen\\n");
			// The door's click is followed straight away by the main menu's wake-up log line.
			Assert.Contains("> click MainMenuDoor\n K [Msg  ]: Headliner: NoviNews Main Menu Awakes!", log);
			Assert.Contains("scene: MainMenu", log);
		}

		// In this process: the debug screen over a new game's vars.
		static CDebugScreen OpenScreen()
		{
			// Each call starts a new game in a temporary folder, so the screen's rows show a new
			// game's defaults.
			World.NewGame(World.TempDir());
			CDebugScreen screen = UnityEngine.Object.Instantiate(CMScenarioInfo.Get()._DebugScreenPrefab).GetComponent<CDebugScreen>();
			// The rows are read only after one engine step.
			Engine.Step(1f / 30f);
			return screen;
		}

		static T Value<T>(CDebugScreen inScreen, string inVar) where T : Component
		{
			// Finds the row whose Label text is the var name; First throws if no row has that
			// label.
			Transform row = inScreen._ContentContainer.transform.Cast<Transform>().First(r => r.Find("Label").GetComponent<Text>().text == inVar);
			return row.Find("Value").GetComponent<T>();
		}

		[Fact]
		public void EachVarTypeGetsItsRowAndCloseWritesEveryRowBack()
		{
			CDebugScreen screen = OpenScreen();
			// One row for every public field of the vars type, whatever its kind.
			Assert.Equal(typeof(CMHeadlinerEp2ScenarioVars).GetFields().Length, screen._ContentContainer.transform.childCount);
			// A new game's defaults as they show in each kind of control: text, a number as text,
			// a checkbox and a dropdown.
			Assert.Equal("John", Value<InputField>(screen, "_PlayerFirstName").text);
			Assert.Equal("3", Value<InputField>(screen, "_DogAge").text);
			Assert.True(Value<Toggle>(screen, "_EnableTutorial").isOn);
			Dropdown pronoun = Value<Dropdown>(screen, "_PlayerPronoun");
			// The dropdown lists the enum's names in Enum.GetNames order, so its value index picks
			// the enum member of the same name.
			Assert.Equal(Enum.GetNames(typeof(EPronoun)), pronoun.options.Select(o => o.text));
			Assert.Equal("She", pronoun.options[pronoun.value].text);

			int money = World.Vars._Money;
			Value<InputField>(screen, "_PlayerFirstName").text = "Ada";
			Value<InputField>(screen, "_Money").text = "75";
			Value<InputField>(screen, "_PlayTime").text = "12.5";
			Value<Toggle>(screen, "_EnableTutorial").isOn = false;
			pronoun.value = pronoun.options.FindIndex(o => o.text == EPronoun.He.ToString());
			// Editing a row does not touch the var; the values are only written back by
			// CloseScreen.
			Assert.Equal(money, World.Vars._Money);
			screen.CloseScreen();
			Engine.Step(1f / 30f);
			// Unity's == reports a destroyed object as null, so this checks that the screen was
			// destroyed by the step after CloseScreen.
			Assert.True(screen == null);
			Assert.Equal("Ada", World.Vars._PlayerFirstName);
			Assert.Equal(75, World.Vars._Money);
			// A range check rather than exact equality for the play time parsed from "12.5".
			Assert.InRange(World.Vars._PlayTime, 12.5f, 12.6f);
			Assert.False(World.Vars._EnableTutorial);
			Assert.Equal(EPronoun.He, World.Vars._PlayerPronoun);
		}

		[Fact]
		public void ClosingWithANumberRowClearedKeepsThatVarAndSavesTheOthers()
		{
			CDebugScreen screen = OpenScreen();
			int money = World.Vars._Money;
			// An empty text and "abc" cannot be read as numbers; the money var keeps its old
			// value, and the toggle row after them is still saved.
			Value<InputField>(screen, "_Money").text = "";
			Value<InputField>(screen, "_PlayTime").text = "abc";
			Value<Toggle>(screen, "_EnableTutorial").isOn = false;
			screen.CloseScreen();
			Engine.Step(1f / 30f);
			Assert.True(screen == null);
			Assert.Equal(money, World.Vars._Money);
			Assert.False(World.Vars._EnableTutorial);
		}

		[Fact]
		public void AVarControlsInputFieldSetsANumberVar()
		{
			World.NewGame(World.TempDir());
			GameObject go = new GameObject("MoneyInput");
			InputField input = go.AddComponent<InputField>();
			// The control is found by var name alone; no screen is involved.
			go.AddComponent<CDebugScenarioVarUIController>()._ScenarioVarName = "_Money";
			// Two engine steps run before the field is edited, as in the slider test below.
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			input.text = "120";
			// The var changes as soon as the field's text is set, with no step in between.
			Assert.Equal(120, World.Vars._Money);
			UnityEngine.Object.Destroy(go);
		}

		[Fact]
		public void AVarControlTakesItsSlidersRangeFromTheVarsTypeAndGivesUpOnAnUnknownVar()
		{
			World.NewGame(World.TempDir());
			GameObject go = new GameObject("VarControls");
			Slider rain = go.AddComponent<Slider>();
			CDebugScenarioVarUIController control = go.AddComponent<CDebugScenarioVarUIController>();
			control._ScenarioVarName = "_IsRaining";
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			// A bool var gives the slider a range of 0 to 1 in whole numbers.
			Assert.Equal((0f, 1f, true), (rain.minValue, rain.maxValue, rain.wholeNumbers));
			rain.value = 1;
			Assert.True(World.Vars._IsRaining);
			// Changing the var directly moves the slider back to 0 on the next step, so the
			// control follows the var as well as setting it.
			World.Vars._IsRaining = false;
			Engine.Step(1f / 30f);
			Assert.Equal(0f, rain.value);

			// A name that matches no var leaves the control disabled after one step.
			CDebugScenarioVarUIController unknown = new GameObject("Unknown").AddComponent<CDebugScenarioVarUIController>();
			unknown._ScenarioVarName = "_NoSuchVar";
			Engine.Step(1f / 30f);
			Assert.False(unknown.enabled);
			UnityEngine.Object.Destroy(go);
			UnityEngine.Object.Destroy(unknown.gameObject);
		}
	}
}
