/*
 * Runs whole host processes through scripted input and checks the main menu's log: the tester and
 * press notices shown between the menu and the game loader, which notice comes first and how one
 * is skipped, and the settings, quit and debug-room buttons. Each HostRun takes build marks or
 * config text, and Run returns everything the host printed.
 */
using Xunit;

namespace Game.Tests
{
	public class MenuNoticeTests
	{
		/// <summary>
		/// Waits 16 s for the menu, clicks start, waits 2 s and prints the screen. The lines are
		/// separated by a written backslash and n, not by a newline character.
		/// </summary>
		const string NewGame = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 2\\nscreen\\n";

		[Fact]
		public void ATesterOrPressBuildShowsItsNoticeBeforeTheGameLoader()
		{
			// The tester notice is shown first. Its start button then leads through the game
			// loader to the street.
			string log = new HostRun { Build = "_IsTesterBuild" }.Run(NewGame + "click uiTesterNotice/btnStart\\nseconds 2\\n");
			Assert.Contains("scene: TesterNotice\nuiTesterNotice/txtNotice: Thank you for testing!", log);
			Assert.Contains("CSceneLoader: Loading Scene: GameLoader", log);
			Assert.Contains("Host: scene Street is active", log);

			log = new HostRun { Build = "_ShowPressBuildNotice" }.Run(NewGame + "click uiPressNotice/btnStart\\nseconds 2\\n");
			Assert.Contains("scene: PressNotice\nuiPressNotice/txtNotice: This is a preview build", log);
			Assert.Contains("Host: scene Street is active", log);
		}

		[Fact]
		public void ThePressNoticeComesFirstAndATesterBuildCanSkipItsNotice()
		{
			// When both marks are set, the press notice is the one shown.
			Assert.Contains("scene: PressNotice", new HostRun { Build = "_IsTesterBuild _ShowPressBuildNotice" }.Run(NewGame));
			// The !-prefixed mark switches the tester notice off, so start goes straight to the
			// game loader.
			string log = new HostRun { Build = "_IsTesterBuild !_ShowPreStartTesterNotice" }.Run(NewGame);
			Assert.DoesNotContain("TesterNotice", log);
			Assert.Contains("Host: scene GameLoader is active", log);
		}

		[Fact]
		public void SettingsOpensItsPanelQuitEndsTheProgramAndTheDebugRoomNeedsItsSetting()
		{
			const string Main = "uiMainMenu/Panels/Main/";
			string log = new HostRun("[DEBUG]\nEnableDebugScreen = 1\n").Run("seconds 16\\nscreen\\nclick " + Main + "btnSettings\\nscreen\\n"
				+ "click uiMainMenu/Panels/Settings/btnBack\\nclick " + Main + "btnQuit\\nscreen\\n");
			Assert.Contains(Main + "btnOpenDebugRoom/Text: Debug Room", log);
			Assert.Contains("uiMainMenu/Panels/Settings/btnBack/Text: Back", log);
			Assert.Contains("Application.Quit", log);
			// After Application.Quit is logged, the script's last screen command is not echoed, so
			// no input is run once the program quits.
			Assert.DoesNotContain("> screen", log.Substring(log.IndexOf("Application.Quit")));

			// Without EnableDebugScreen in the config, the debug room button is never printed.
			Assert.DoesNotContain("btnOpenDebugRoom", new HostRun().Run("seconds 16\\nscreen\\n"));
		}
	}
}
