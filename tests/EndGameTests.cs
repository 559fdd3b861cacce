// The end of the game from a save on the last day: the boss sends the player to the street, whose
// outro types the ending story as the player walks by; DayAdvance then ends the game on the end screen,
// which goes on to the unlocks screen and the credits. A demo build ends on its own screen.
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Headliner;
using Headliner.Newspapers;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class EndGameTests
	{
		// The boss's lines, then "No, thanks": back to the street.
		const string Decline = "press Submit\\npress Submit\\npress Submit\\npress Submit\\nclick FungusStage(Clone)/MenuDialog/ButtonPanel/Option2\\nframes 2\\npress Submit\\nseconds 3\\n";
		/// <summary>
		/// The game saved by Saved is continued from the main menu, and the boss's offer is
		/// declined so the run goes on to the street.
		/// </summary>
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\n" + Decline;
		/// <summary>
		/// Holding right for 11 seconds walks the player past the street's end texts to its end.
		/// </summary>
		const string ToEnd = ToStreet + "hold RightArrow 11\\n";
		/// <summary>
		/// The end texts sit under the day-13 day script, which is why Saved uses day 13 by
		/// default.
		/// </summary>
		const string Popper = "DayScripts/_CurrentDay==13/EndText";
		/// <summary>
		/// Each group lists the two texts the vars set in Saved may give; the dots are escaped
		/// because these strings are used as regular expressions.
		/// </summary>
		const string City = "(Flags went up, the bridge came down, and the sirens never stopped that winter\\.|The bridge closed for good, and within a month the city was at war with the towns across the river\\.)";
		const string Job = "(Ann was fired, and security walked her out with a single cardboard box\\.|The boss fired Ann on a Monday, without a word of thanks\\.)";
		const string Dog = "(Rex slept at the foot of the bed every night\\.|Rex grew fat and happy on shop kibble\\.)";
		const string Epilogue = "(And the presses kept rolling\\.|The end\\.)";
		/// <summary>
		/// The story is the groups joined by newlines, with the life line fixed and a newline after
		/// the last line. The save names the dog "rex", but the dog lines expect "Rex".
		/// </summary>
		const string Story = City + "\n" + Job + "\nAnn lived to read another morning paper\\.\n" + Dog + "\n" + Epilogue + "\n";

		/// <summary>
		/// Drops the log text before the first dump, so here index 0 is the first screen, unlike
		/// the split in DebugToolsTests.
		/// </summary>
		static string[] Screens(string log) { return log.Split("scene: ").Skip(1).ToArray(); }

		/// <summary>A save on the day given (the last by default) with the ending's vars as the days before left them.</summary>
		static HostRun Saved(string inConfig = null, int inDay = 13)
		{
			HostRun host = new HostRun(inConfig);
			// The game is saved into the host's persistent folder, so the next HostRun.Run finds
			// it to continue.
			World.NewGame(Path.Combine(host.Dir, "persistent"));
			CMHeadlinerEp2ScenarioVars v = World.Vars;
			v._PlayerFirstName = "Ann";
			v._CurrentDay = inDay;
			// War and Fired pick the City and Job alternatives above; _DogAdopted picks a Dog
			// line.
			v._CityEnding = CMHeadlinerEp2ScenarioVars.ECityEnding.War;
			v._PlayerJobEnding = CMHeadlinerEp2ScenarioVars.EPlayerJobEnding.Fired;
			v._DogAdopted = true;
			v._DogWasNamed = true;
			v._DogName = "rex";
			World.SaveGameMan().SaveGame();
			return host;
		}

		static string Prefs(HostRun inHost) { return File.ReadAllText(Path.Combine(inHost.Dir, "persistent", "playerprefs.txt")); }

		[Fact]
		public void TheLastStreetTypesTheEndingAsThePlayerPassesAndTheEndGamePingSendsIt()
		{
			using StandInServer server = new StandInServer();
			// The config points the ping service at the local server and has it log the response.
			string log = Saved("[PINGSTER]\nBaseUrl = " + server.Url + "ping\nLogResponse = 1\n").Run(ToStreet + "screen\\nhold RightArrow 2\\nseconds 3\\nscreen\\nhold RightArrow 11\\nseconds 1\\n");
			string[] screens = Screens(log);
			Assert.StartsWith("Street", screens[0]);
			// On arrival the city text is empty; after two seconds of walking it has been typed,
			// while the job text is still empty.
			Assert.Contains(Popper + "City/Popper/txtEndText: \n", screens[0]);
			Assert.Matches(Popper + "City/Popper/txtEndText: " + City, screens[1]);
			Assert.Contains(Popper + "Job/Popper/txtEndText: \n", screens[1]);
			// The full story is also built and logged once the street is passed.
			Assert.Matches("CMEndTextDataState: Built EndText: \n" + Story, log);
			Assert.Contains("Advanced to  [GAME COMPLETED] Day 13", log);
			Assert.Contains("Game end!\nHost: scene EndScreen is active", log);
			Assert.Contains("Pingster: Response: OK [URL: " + server.Url + "ping?event_id=end_game", log);
			// Captures the text that was actually built, so the ping can be checked against the
			// same chosen alternatives.
			string ending = Regex.Match(log, "Built EndText: \n(" + Story + ")").Groups[1].Value;
			// Stop returns the requests the server got; they are URL-decoded so the story text can
			// be compared as plain text.
			string ping = WebUtility.UrlDecode(server.Stop());
			Assert.Contains("Server: GET /ping?event_id=end_game&", ping);
			// In the ping, the story's newlines become semicolons.
			Assert.Contains("&hnn_endgame_text=" + ending.Replace("\n", ";") + "\n", ping);
		}

		[Fact]
		public void TheEndScreenTypesTheStoryRecordsTheCompletionOnceAndSharesItWithoutApplyingAchievements()
		{
			HostRun host = Saved();
			string log = host.Run(ToEnd + "seconds 3\\nscreen\\nseconds 20\\nscreen\\nclick uiEndScreen/ShareButtons/btnShare\\nseconds 2\\nscreen\\n"
				+ "click uiEndScreenUnlocks/btnContinue\\nseconds 2\\nscreen\\n");
			// Skips the street's dumps. [0] is at 3 seconds, with no share button yet; [1] is at
			// 23 seconds, with the full story; [2] is the unlocks screen after Share; [3] is the
			// credits after Continue.
			string[] screens = Screens(log).SkipWhile(s => !s.StartsWith("EndScreen")).ToArray();
			Assert.Contains("uiEndScreen/txtStory: Thank you for playing,", screens[0]);
			Assert.DoesNotContain("btnShare", screens[0]);
			Assert.Matches("uiEndScreen/txtStory: " + Story, screens[1]);
			Assert.Contains("uiEndScreen/ShareButtons/btnShare/Text: Share your story", screens[1]);
			Assert.Contains("Application.OpenURL: https://twitter.com/intent/tweet?text=My+story+in+the+city%3A+", log);
			Assert.Contains("uiEndScreenUnlocks/txtUnlocked: Unlocked:", screens[2]);
			Assert.StartsWith("Credits", screens[3]);
			// The completion raises the persistent count from nothing to 1.
			Assert.Contains("HEADLINER_PERSISTENT__GamesCompleted=1", Prefs(host));
			// With Steam not running, the achievement components log their actions, but no Steam
			// call is made.
			Assert.Contains("Steam Achievement Disabled: Steam not running.", log);
			Assert.Contains("COnActivateSetAchievement: game_completed = Unlock [0]", log);
			Assert.Contains("COnActivateSetAchievement: games_completed = SetStatValue [1]", log);
			Assert.Contains("Sharing story, unlocking achievement: share_your_story", log);
			Assert.DoesNotContain("Steam_SetAchievement", log);
			Assert.DoesNotContain("STEAM ACHIEVEMENT", log);

			// Appending to the config switches the end screen to its review mode for the second
			// run.
			File.AppendAllText(Path.Combine(host.Dir, "config.cfg"), "\n[GAME]\nEndScreenMode = ReviewOnSteam\nReviewOnSteamURL = https://store.example/review\n");
			// The second run loads the same save from the load panel and plays through to the end
			// again.
			log = host.Run("seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nscreen\\nclick uiMainMenu/Panels/LoadGame/Slots/tplSaveGameSlot(Clone)/btnLoadMe\\nseconds 2\\n"
				+ Decline + "hold RightArrow 11\\nseconds 20\\nscreen\\nclick uiEndScreen/ReviewButtons/btnReview\\nseconds 2\\nscreen\\n");
			screens = Screens(log);
			// The load slot shows the save as completed.
			Assert.Contains("<b>Ann Doe</b>\nCompleted :D", screens[0]);
			// A completed save is not counted twice, so the count stays at 1 below.
			Assert.Contains("ScenarioVars already makred as completed, SKIPPING", log);
			Assert.Contains("uiEndScreen/txtStory: If you liked the game, please leave a review on its store page.", screens[1]);
			Assert.Contains("uiEndScreen/ReviewButtons/btnReview/Text: Write a review", screens[1]);
			Assert.Contains("Application.OpenURL: https://store.example/review", log);
			Assert.StartsWith("EndScreen_Unlocks", screens[2]);
			Assert.Contains("HEADLINER_PERSISTENT__GamesCompleted=1", Prefs(host));
		}

		[Fact]
		public void TheCreditsScrollAndReturnToTheMainMenu()
		{
			string log = new HostRun().Run("seconds 16\\nclick uiMainMenu/Panels/Main/btnCredits\\nseconds 2\\nscreen\\nclick uiCredits/btnReturn\\nseconds 5\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains("uiCredits/txtCredits: CREDITS\n\nA game about the news", screens[0]);
			Assert.Contains("THANK YOU FOR PLAYING", screens[0]);
			Assert.StartsWith("MainMenu", screens[1]);
			Assert.Contains("uiMainMenu/Panels/Main/btnCredits", screens[1]);

			// In this process, the credits scene is built by the host's scene builders.
			World.NewGame(World.TempDir());
			Engine.SceneBuilder = Host.Scenes.Build;
			SceneManager.LoadScene("Credits");
			Host.Script.Frames(2);
			Transform credits = Object.FindObjectOfType<CMCreditsSceneLogic>()._CreditsText.transform;
			// Over 30 frames the credits text rises 40 units, checked to one decimal place.
			float y = credits.position.y;
			Host.Script.Frames(30);
			Assert.Equal(y + 40f, credits.position.y, 1);
			// Loading the Empty scene clears the credits scene from the engine for the tests that
			// follow.
			SceneManager.LoadScene("Empty");
			Engine.Step(1f / 30f);
		}

		[Fact]
		public void ADemoPastItsLastDayThanksThePlayerThenShowsItsLinksAndGoesOn()
		{
			// A demo build saved on day 2, with social links in the config.
			HostRun host = Saved("[SOCIAL]\nTwitterURL = https://social.example/studio\nSteamURL = https://store.example/page\n", 2);
			host.Build = "_IsDemo";
			// After the street, the player goes to bed with the other tests' script, so the day
			// advances to 3 and the demo ends.
			string log = host.Run(ToStreet + "hold RightArrow 11\\nseconds 1\\n" + StreetNpcTests.ToBed + "seconds 5\\nscreen\\nseconds 7\\nscreen\\n"
				+ "click uiDemoEnd/Buttons/btnTwitter\\nclick uiDemoEnd/Buttons/btnStorePage\\nclick uiDemoEnd/Buttons/btnContinue\\nseconds 2\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains("Advanced to Day 3", log);
			Assert.Contains("Demo end!\nHost: scene EndScreen_Demo is active", log);
			// The thanks text shows first, without Continue; a later dump shows the second text
			// and the buttons.
			Assert.Contains("uiDemoEnd/txtThanks: Thank you for playing", screens[0]);
			Assert.DoesNotContain("btnContinue", screens[0]);
			Assert.Contains("uiDemoEnd/txtThanks: The full game has two weeks of news to stamp.", screens[1]);
			Assert.Contains("uiDemoEnd/Buttons/btnContinue/Text: Continue", screens[1]);
			Assert.Contains("Application.OpenURL: https://social.example/studio\n", log);
			Assert.Contains("Application.OpenURL: https://store.example/page\n", log);
			// This survey address is not in the config given, unlike the other two links.
			Assert.Contains("Application.OpenURL: http://game-site.example/demo-survey\n", log);
			Assert.StartsWith("MainMenu", screens[2]);
		}

		// The ending's rules, in this process ------------------------------------------------------

		static CMEndTextDataState EndText(string inFirst = "Ann")
		{
			World.NewGame(World.TempDir());
			World.Vars._PlayerFirstName = inFirst;
			// The state is taken from the scenario progress of the new game just started.
			return CMScenarioProgress.Get().GetComponent<CMEndTextDataState>();
		}

		[Fact]
		public void TheEndingTakesAPassingEntryAGroupInTheGroupOrderAndKeepsItOnceBuilt()
		{
			CMEndTextDataState end = EndText();
			CMHeadlinerEp2ScenarioVars v = World.Vars;
			v._CityEnding = CMHeadlinerEp2ScenarioVars.ECityEnding.Impeachment;
			v._PlayerJobEnding = CMHeadlinerEp2ScenarioVars.EPlayerJobEnding.BossHappy;
			v._PlayerDied = true;
			v._DogAdopted = v._DogRanAway = true;
			// Impeachment, BossHappy, a dead player and a dog that ran away give the four texts in
			// expected.
			end.BuildEndGameText();
			string[] expected =
			{
				"The mayor was impeached after the papers turned on him, and the city breathed again.",
				"Ann kept stamping papers, day after day, year after year.",
				"Ann never came home from the office one night.",
				"The dog ran off one hungry night and was never seen again.",
			};
			// The groups come in a fixed order: city, job, life, dog, then epilogue.
			Assert.Equal(new[] { "city", "job", "life", "dog", "epilogue" }, end._EndTexts.Keys);
			Assert.Equal(expected, end._EndTexts.Values.Take(4));
			// The full text is every entry joined by newlines, plus a final newline.
			Assert.Equal(string.Join("\n", end._EndTexts.Values) + "\n", end._EndFullText);

			v._CityEnding = CMHeadlinerEp2ScenarioVars.ECityEnding.Nothing;
			v._DogAdopted = v._DogRanAway = false;
			// Without true, a second build keeps the texts already built, even though the vars
			// changed.
			end.BuildEndGameText();
			Assert.Equal(expected[0], end._EndTexts["city"]);
			// Passing true rebuilds from the current vars, so the city and dog texts change.
			end.BuildEndGameText(true);
			Assert.Equal("Nothing much changed. The city went on as cities do.", end._EndTexts["city"]);
			Assert.Equal("The stray by the alley found another friend.", end._EndTexts["dog"]);
		}

		[Fact]
		public void EpilogueEntriesNeedTheirPurchaseOrPaperAndArePickedByWeight()
		{
			CMEndTextDataState end = EndText();
			string[] plain = { "And the presses kept rolling.", "The end." };
			// With nothing bought and no paper approved, fifty builds only ever give the two plain
			// epilogues.
			for (int i = 0; i < 50; ++i)
			{
				end.BuildEndGameText(true);
				Assert.Contains(end._EndTexts["epilogue"], plain);
			}

			// The paint purchase and the approved paper each make one more epilogue eligible.
			CMShopDataState.Get().Purchase("wall_paint0");
			CMNewspaperDataState.Get().ApproveOrBan("d1_bridge:0", true);
			int[] counts = new int[3];
			for (int i = 0; i < 1000; ++i)
			{
				end.BuildEndGameText(true);
				string epilogue = end._EndTexts["epilogue"];
				// Bucket 0 is a plain epilogue, 1 the wall one and 2 any other text.
				++counts[plain.Contains(epilogue) ? 0 : epilogue.StartsWith("At least the wall") ? 1 : 2];
			}
			// Over 1000 draws the ranges allow for sampling spread around about 600, 200 and 200.
			Assert.InRange(counts[0], 520, 680);
			Assert.InRange(counts[1], 140, 260);
			Assert.InRange(counts[2], 140, 260);
		}

		[Fact]
		public void AchievementCallsAreNotAppliedWhileSteamIsNotRunning()
		{
			World.NewGame(World.TempDir());
			// Console output is captured to check the log, and the old writer is restored in
			// finally, even if a call throws.
			TextWriter console = System.Console.Out;
			StringWriter log = new StringWriter();
			System.Console.SetOut(log);
			try
			{
				// One component for every action type; the step activates them all.
				foreach (COnActivateSetAchievement.EActionType action in System.Enum.GetValues<COnActivateSetAchievement.EActionType>())
					new GameObject("achievement").AddComponent<COnActivateSetAchievement>()._Action = action;
				Engine.Step(1f / 30f);
				CAchievements.UnlockAchievement("a");
				CAchievements.ClearAchievement("a");
				CAchievements.SetStat("s", 1);
				CAchievements.ClearAllAchievements();
			}
			finally { System.Console.SetOut(console); }
			// The achievements object does not track while Steam is not running.
			Assert.False(CAchievements.Get().ShouldTrack);
			Assert.Contains(" = ClearAll [0]", log.ToString());
			Assert.Contains("Attempting to clear all achievemets...", log.ToString());
			Assert.DoesNotContain("Steam_SetAchievement", log.ToString());
			Assert.DoesNotContain("STEAM ACHIEVEMENT", log.ToString());
		}

		[Fact]
		public void TheEndTextsComeFromTheirBundledFileWhenTheirAddressIsUnreachable()
		{
			World.NewGame(World.TempDir());
			CMEndTextData data = new GameObject("EndTextData").AddComponent<CMEndTextData>();
			// A .invalid host never resolves, so the load has to fall back to the bundled asset.
			data._SourceCSVURL = "http://endtexts.invalid/end_texts.csv";
			data._SourceAsset = Host.Scenes.Data("end_texts.csv");
			for (int i = 0; i < 5; ++i) Engine.Step(1f / 30f);
			// The data is read after its object is destroyed; the list is still held by the
			// component object.
			UnityEngine.Object.DestroyImmediate(data.gameObject);
			Assert.Contains(data._Data, e => e._ID == "end_city_war");
		}
	}
}
