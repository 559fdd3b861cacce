/*
 * Checks localization two ways: two tests start the host through HostRun with a config and read
 * the screen dumps it prints, and the rest run in this process on a new World game with the
 * CLocalizer switched to French by InFrench. Lines are looked up by object name and English text,
 * pick a form by player pronoun, and get their bracketed tags filled by the text preparer. A
 * language that isn't defined leaves English or the current language in place.
 */
using System;
using System.IO;
using System.Linq;
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LocalizationTests
	{
		/// <summary>
		/// Written with escaped newlines, which HostRun.Run turns into real ones before sending the
		/// script; every host script here begins with it.
		/// </summary>
		const string ToMenu = "seconds 16\\n";
		const string Settings = "uiMainMenu/Panels/Settings/";
		/// <summary>
		/// The English line serves as the lookup key; its bracketed tags are filled only when
		/// prepared.
		/// </summary>
		const string Fired = "[PlayerFirstName] was fired, and security walked [playerHimHer] out with a single cardboard box.";

		[Fact]
		public void TheConfiguredLanguageShowsInTheMenuAndPlayerCreation()
		{
			// SkipGameIntro sends Start to PlayerCreate, so that screen's French labels can be
			// checked after the menu's.
			string log = new HostRun("[GAME]\nLanguage = french\nSkipGameIntro = 1\n").Run(ToMenu + "screen\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\nscreen\\n");
			Assert.Contains("CLocalizer Loaded [french]", log);
			Assert.Contains("uiMainMenu/Panels/Main/btnLoadOrStart/Text: Commencer\nuiMainMenu/Panels/Main/btnSettings/Text: Options", log);
			Assert.Contains("uiPlayerCreate/Form/lblFirstName: Prénom", log);
			Assert.Contains("uiPlayerCreate/Form/Pronouns/chkPronounThey/Label: Iel", log);
			Assert.Contains("uiPlayerCreate/Form/btnStart/Text: Commencer", log);
			Assert.Contains("uiPlayerCreate/txtDoNotFill/Text: Ne pas remplir.", log);

			// An undefined language logs a warning and the menu falls back to the English "Start".
			log = new HostRun("[GAME]\nLanguage = klingon\n").Run(ToMenu + "screen\\n");
			Assert.Contains("CLocalizer set to current language klingon, but that language is not defined. Defaulting to English.", log);
			Assert.Contains("uiMainMenu/Panels/Main/btnLoadOrStart/Text: Start", log);
		}

		[Fact]
		public void AChangedLanguageIsSavedAndReloadsTheMenuAnUnchangedOneDoesNot()
		{
			HostRun host = new HostRun();
			// Opens settings, steps the language right once and backs out; then opens it again,
			// steps right and left back to French and backs out.
			string log = host.Run(ToMenu + "click uiMainMenu/Panels/Main/btnSettings\\nseconds 1\\nscreen\\nclick " + Settings + "Language/btnRight\\nscreen\\n"
				+ "click " + Settings + "btnBack\\nseconds 4\\nscreen\\n"
				+ "click uiMainMenu/Panels/Main/btnSettings\\nseconds 1\\nclick " + Settings + "Language/btnRight\\nclick " + Settings + "Language/btnLeft\\nclick " + Settings + "btnBack\\nseconds 4\\n");
			// Each screen dump starts with "scene: "; Skip(1) drops the text before the first
			// dump.
			string[] screens = log.Split("scene: ").Skip(1).ToArray();
			Assert.Contains(Settings + "Language/txtLanguageLabel: English", screens[0]);
			Assert.Contains(Settings + "Language/txtLanguageLabel: French (Français)", screens[1]);
			Assert.Contains("uiMainMenu/Panels/Main/btnLoadOrStart/Text: Commencer", screens[2]);
			// MainMenu becomes active twice: at launch and after the first language change; the
			// second pass, ending on the same language, doesn't reload it.
			Assert.Equal(2, log.Split("Host: scene MainMenu is active").Length - 1);
			// Config is still written after the last btnBack click, as the log shows.
			Assert.Contains("KConfig: Saving to", log.Substring(log.LastIndexOf("btnBack")));
			Assert.Contains("Language = french", File.ReadAllText(Path.Combine(host.Dir, "config.cfg")));
		}

		// In this process, a new game with the localizer switched to French (and back after).
		static void InFrench(Action inTest)
		{
			// A new game in its own temp folder; the finally block removes the "german" entry a
			// test may add and returns to English, so later tests don't start in French.
			World.NewGame(World.TempDir());
			try
			{
				CLocalizer.Get().ChangeLanguage("french");
				inTest();
			}
			finally
			{
				CLocalizer.Get()._LanguageFiles.Remove("german");
				CLocalizer.Get().ChangeLanguage("english");
			}
		}

		[Fact]
		public void LinesFollowThePronounAndUnknownKeysObjectsOrFilesGiveTheKey()
		{
			InFrench(() =>
			{
				// He gives "viré", She "virée", They "viré·e".
				World.Vars._PlayerPronoun = EPronoun.He;
				Assert.StartsWith("[PlayerFirstName] a été viré et", CLocalizer.GetLine("EndText", Fired));
				World.Vars._PlayerPronoun = EPronoun.She;
				Assert.StartsWith("[PlayerFirstName] a été virée et", CLocalizer.GetLine("EndText", Fired));
				World.Vars._PlayerPronoun = EPronoun.They;
				Assert.StartsWith("[PlayerFirstName] a été viré·e et", CLocalizer.GetLine("EndText", Fired));
				// "Shop(Clone)" finds the Shop lines, and the padded lowercase " dog food " still
				// matches "Dog Food".
				Assert.Equal("Croquettes", CLocalizer.GetLine("Shop(Clone)", " dog food "));
				// A key with no French line, or an object with no lines at all, gives the key
				// back.
				Assert.Equal("Cat Food", CLocalizer.GetLine("Shop", "Cat Food"));
				Assert.Equal("Dog Food", CLocalizer.GetLine("Nowhere", "Dog Food"));

				// Klingon isn't defined, so French stays current.
				CLocalizer.Get().ChangeLanguage("Klingon");
				Assert.Equal("Croquettes", CLocalizer.GetLine("Shop", "Dog Food"));
				// A "german" entry with no file makes the change fall back to English, where the
				// key comes back as is.
				CLocalizer.Get()._LanguageFiles["german"] = null;
				CLocalizer.Get().ChangeLanguage("german");
				Assert.Equal("english", CLocalizer.Get().CurrentLanguage);
				Assert.Equal("Dog Food", CLocalizer.GetLine("Shop", "Dog Food"));
			});
		}

		[Fact]
		public void TagsTakeThePlayersNamesAndPronounInEitherCase()
		{
			World.NewGame(World.TempDir());
			CMHeadlinerEp2ScenarioVars v = World.Vars;
			(v._PlayerFirstName, v._PlayerLastName, v._Money, v._DogName, v._DronnoAddresser) = ("zoe", "Lee", 40, "rex", 2);
			const string tags = "[PlayerFirstName] [playerLastName], [PlayerHeShe] [playerHimHer] [PlayerIsMrOrMs] [playerIsSirOrMam] [PlayerIsBrotherOrSister] [playerMoney][currency] [DoggoName] [DronnoAddresser]";
			v._PlayerPronoun = EPronoun.He;
			// The case of a tag's first letter sets the case of the value's first letter:
			// [PlayerFirstName] turns "zoe" into "Zoe" and [playerLastName] turns "Lee" into
			// "lee"; for They, [playerIsSirOrMam] is empty, which leaves two spaces.
			Assert.Equal("Zoe lee, He him Mr sir Brother 40ʯ Rex Master zoe", CTextPreparer.Get().Prepare(tags, "Any"));
			v._PlayerPronoun = EPronoun.She;
			Assert.Equal("Zoe lee, She her Ms m'am Sister 40ʯ Rex Master zoe", CTextPreparer.Get().Prepare(tags, "Any"));
			v._PlayerPronoun = EPronoun.They;
			Assert.Equal("Zoe lee, They them Mx  Sibling 40ʯ Rex Master zoe", CTextPreparer.Get().Prepare(tags, "Any"));

			InFrench(() =>
			{
				World.Vars._PlayerFirstName = "zoe";
				World.Vars._PlayerPronoun = EPronoun.She;
				World.Vars._DronnoAddresser = 2;
				// Prepare first swaps in the French line for Fired under EndText, then fills its
				// tags.
				Assert.Equal("Zoe a été virée et a vidé son bureau dans un seul carton.", CTextPreparer.Get().Prepare(Fired, "EndText"));
				// PrepareNoLocalize still gives the French form of the addresser tag.
				Assert.Equal("Maître zoe.", CMHeadlinerEp2TextPreparer.Get().PrepareNoLocalize("[DronnoAddresser]"));
			});
		}

		[Fact]
		public void TypedLinesAreLocalizedUnderTheTypersObjectName()
		{
			InFrench(() =>
			{
				GameObject go = new GameObject("Tutorial");
				CMTypingTextDisplay typer = go.AddComponent<CMTypingTextDisplay>();
				typer._uiText = go.AddComponent<Text>();
				// The line is localized under the typer's object name, "Tutorial".
				typer.StartTyping(new[] { "Notes and letters need no stamp. Read them and put them aside." });
				UnityEngine.Object.DestroyImmediate(go);
				Assert.Equal("Les notes et les lettres ne se tamponnent pas. Lis-les et mets-les de côté.", typer._Text[0]);
			});
		}
	}
}
