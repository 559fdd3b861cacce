/*
 * Exercises parts of the K library directly in the test process: a config file round trip,
 * language files loaded into the localization manager, script evaluator commands and game variable
 * comparisons, and achievement progress. Printed captures console output so tests can assert on
 * what the library logged. The language and script tests change the shared Headliner.Globals.sCfg
 * and Lang.sLocalizationManager and put them back afterwards; HostRun's assembly attribute turns
 * off test parallelization, so no other test sees them mid-change.
 */
using System;
using System.IO;
using K;
using K.Achievements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The K library's parts that nothing in the game calls yet, as a caller would use them.</summary>
	public class KLibraryTests
	{
		/// <summary>
		/// Swaps Console.Out for a StringWriter while the action runs and restores the real writer
		/// in finally, even if the action throws; returns everything the action printed.
		/// </summary>
		static string Printed(Action inAction)
		{
			TextWriter stdout = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try { inAction(); }
			finally { Console.SetOut(stdout); }
			return log.ToString();
		}

		[Fact]
		public void KConfigLoadsReadsWritesAndSavesItsFileAndAMissingFileGivesTheDefaults()
		{
			// A fresh name means no file exists yet, so the first instance must fall back to the
			// defaults passed to each getter.
			string name = "kconfig-" + Guid.NewGuid().ToString("N");
			K.CConfig missing = new K.CConfig(name);
			// Lookups ignore case: "GAME.Speed" here, "game.speed" and "ENGINE.VERBOSE" below all
			// reach the same keys.
			Assert.Equal(7, missing.GetInt("GAME.Speed", 7));
			// Text data takes # comments, [Section] headers and quoted values; the quotes are
			// stripped, as the "two words" read below shows.
			Assert.True(missing.ParseTextData("# comment\n[Game]\nSpeed = 2.5\nTitle = \"two words\"\n"));
			missing.SetBool("engine.Verbose", true);
			Assert.True(missing.Save());

			// A second instance with the same name reads back the file the first one saved.
			K.CConfig back = new K.CConfig(name);
			Assert.Equal(2.5f, back.GetFloat("game.speed", 0f));
			Assert.Equal("two words", back.GetStr("GAME.Title", ""));
			Assert.True(back.GetBool("ENGINE.VERBOSE", false));
			// A key without a section is saved under an empty one and read back bare, the rest kept.
			back.SetInt("loose", 1);
			Assert.True(back.Save());
			K.CConfig again = new K.CConfig(name);
			Assert.Equal(1, again.GetInt("loose", 0));
			Assert.Equal(2.5f, again.GetFloat("game.speed", 0f));
		}

		[Fact]
		public void KLangLoadsALanguagesFilesAndGivesTheirTaggedLines()
		{
			// A unique folder keeps this run's language files apart from earlier runs.
			string folder = "lang-" + Guid.NewGuid().ToString("N");
			// The languages are the folders under the configured path; their texts come from the resources.
			string english = Path.Combine(Application.dataPath, folder, "english");
			Directory.CreateDirectory(english);
			// A ##Tag line starts a tagged text that runs to the next tag; the ##-- ... --## block
			// is skipped, leading spaces are trimmed, and $0$ takes the first argument, so
			// "greeting" with "Ann" gives "Hello, Ann!" then "Welcome back." on the next line.
			File.WriteAllText(Path.Combine(english, "gui.txt"), "##Greeting\nHello, $0$!\n  Welcome back.\n##--\nnotes nobody reads\n--##\n##Bye\nSee you.\n");
			Directory.CreateDirectory(Path.Combine(Application.dataPath, folder, "french"));
			File.WriteAllText(Path.Combine(Application.dataPath, folder, "french", "gui.txt"), "##Bye\nÀ bientôt.\n");
			Directory.CreateDirectory(Path.Combine(K.Unity.GetExecutablePath(), folder + "\\", "french"));
			Headliner.Globals.sCfg.SetStr("LOCALIZATION.FilePath", folder + "\\");
			Headliner.Globals.sCfg.SetStr("Localization.Categories", "gui;quests");
			try
			{
				string log = Printed(() => Lang.sLocalizationManager = new Lang.CLocalizationManager());
				// The quests category has no file, and the log names the resource path it looked
				// for.
				Assert.Contains("resource (" + folder + "/english/quests)", log);
				Assert.Equal("Hello, Ann!" + Environment.NewLine + "Welcome back.", Lang.GetStr("GUI", "greeting", "Ann"));
				Assert.Equal("See you.", Lang.GetStr("gui", "bye"));
				// HasStr also accepts a single "category.tag" string.
				Assert.True(Lang.HasStr("gui.bye"));
				Assert.False(Lang.HasStr("gui", "notes nobody reads"));
				// An unknown tag gives the tag itself back.
				Assert.Equal("Missing", Lang.GetStr("gui", "Missing"));

				// "French" matches the lowercase "french" folder.
				Lang.sLocalizationManager.ChangeLanguage("French");
				Assert.Equal("À bientôt.", Lang.GetStr("gui", "bye"));
			}
			finally
			{
				// LOCALIZATION.Language goes as well as the two keys set above, and a fresh
				// manager is built, so later tests start from the defaults.
				Headliner.Globals.sCfg.Remove("LOCALIZATION.Language");
				Headliner.Globals.sCfg.Remove("LOCALIZATION.FilePath");
				Headliner.Globals.sCfg.Remove("Localization.Categories");
				Lang.sLocalizationManager = new Lang.CLocalizationManager();
			}
		}

		[Fact]
		public void KScriptEvaluatorLogsAndLeavesOtherCommandsToItsSubclass()
		{
			KScriptEvaluator scripty = new GameObject("Scripty").AddComponent<KScriptEvaluator>();
			Headliner.Globals.sCfg.SetStr("TEST.Marker", "42");
			KScriptEvaluator.CParamList values;
			// Starts true and is and-ed with each result, so it stays true only if all three
			// commands report handled.
			bool handled = true;
			string log = Printed(() =>
			{
				handled &= scripty.Evaluate("quest", "LOG \"the door is open\"", out values);
				handled &= scripty.Evaluate("quest", "cfg_logall", out values);
				// With the last argument true the LOG command still counts as handled but prints
				// nothing.
				handled &= scripty.Evaluate("quest", "LOG hidden", out values, true);
			});
			Headliner.Globals.sCfg.Remove("TEST.Marker");
			Assert.True(handled);
			Assert.Contains("Scripty[quest] Log: \"the door is open\"", log);
			// cfg_logall prints every config var as "key = value", which must include TEST.Marker
			// set above.
			Assert.Matches(@"Scripty\[quest\] Logging Config Vars: \n(.* = .*\n)*TEST\.Marker = 42\n", log);
			Assert.DoesNotContain("hidden", log);
			// A command the base evaluator doesn't know returns false.
			Assert.False(scripty.Evaluate("quest", "SHOP_BUY cat", out values));
		}

		/// <summary>
		/// Numbers compare by value ("2.5" equals "2.50"), "true" equals 1 and "false" equals 0, a
		/// quoted "5" isn't read as a number, and strings ignore case when the last argument is
		/// false; spaces after the operator are allowed.
		/// </summary>
		[Theory]
		[InlineData("5", ">=5", true)]
		[InlineData("5", "<5", false)]
		[InlineData("4", "<= 5", true)]
		[InlineData("7", "!=7", false)]
		[InlineData("2.5", "==2.50", true)]
		[InlineData("2.5", ">2.49", true)]
		[InlineData("true", "=1", true)]
		[InlineData("false", "!=0", false)]
		[InlineData("\"5\"", "=5.0", false)]
		[InlineData("Evie", "=evie", true)]
		[InlineData("Evie", "!=EVIE", false)]
		public void GameVarsCompareAsNumbersBoolsOrStringsWithEveryOperator(string inA, string inB, bool inTrue)
		{
			Assert.Equal(inTrue, KScriptEvaluator.CompareGameVars(inA, inB, false));
		}

		[Fact]
		public void CaseSensitiveComparisonsKeepTheCase()
		{
			Assert.False(KScriptEvaluator.CompareGameVars("Evie", "=evie", true));
		}

		[Fact]
		public void AnAchievementUnlocksOnceItsProgressReachesTheMax()
		{
			// With a max of 4: 3 gives 0.75; SetProgressIfBigger(2) leaves 3; the step to 4
			// returns true; the next step returns false yet still counts, which is why the stored
			// state reads 5 below while the percent stays at 1.
			CAchievement a = new CAchievement { _ID = "Stamper", _ProgressMax = 4 };
			Assert.False(a.AddProgress(3));
			Assert.Equal(0.75f, a.GetProgressPercent());
			Assert.False(a.SetProgressIfBigger(2));
			Assert.Equal(3, a.GetProgress());
			Assert.True(a.AddProgress(1));
			Assert.False(a.AddProgress(1));
			Assert.True(a.Unlocked);
			Assert.Equal(1f, a.GetProgressPercent());

			// Without the latch the progress still counts as unlocked, but the icon stays locked.
			CAchievement b = new CAchievement { _ProgressMax = 2, _IconLocked = new Texture2D(1, 1) };
			b.SetProgressNoUnlock(2);
			Assert.True(b.Unlocked);
			Assert.Same(b._IconLocked, b.GetCurrentIcon());

			// Map keys ignore case, so "STAMPER" finds the state added as "Stamper".
			CStrAchievementStateMap states = new CStrAchievementStateMap();
			states.Add("Stamper", a.State);
			Assert.True(states.TryGetValue("STAMPER", out CAchievementState state));
			Assert.Equal(5, state._Progress);
		}
	}
}
