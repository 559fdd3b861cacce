/*
 * Checks the main menu's piracy look. The host's default build counts as pirated: the menu shows
 * the pirate subtitle, notice and music, and start still works. The version label lists the build
 * marks. Checker builds a CMHeadlinerEp2MainMenuPiracyChecker on an inactive object, and Pirate
 * reads whether its objects took the pirate look. The last test clears the Steam flag to see the
 * check's delay, spoofing and button disabling.
 */
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PiracyTests
	{
		[Fact]
		public void TheSteamBuildCountsAsPiratedSoTheMenuTakesThePirateLookAndStaysPlayable()
		{
			string log = new HostRun().Run("seconds 16\\nscreen\\nsounds\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 2\\n");
			Assert.Contains("uiMainMenu/Logo/SubtitlePirate: Pirate Edition", log);
			Assert.Contains("uiMainMenu/PirateNotice/btnBuy/Text: Buy", log);
			Assert.DoesNotContain("SubtitleNormal", log);
			Assert.DoesNotContain("btnStorePage", log);
			Assert.Contains("sound: PirateTheme\n", log);
			Assert.Contains("sound: PirateAmbiance\n", log);
			Assert.DoesNotContain("sound: Menu", log);
			Assert.Contains("Host: scene GameLoader is active", log);
		}

		[Fact]
		public void TheVersionLabelCarriesTheBuildsMarks()
		{
			string log = new HostRun { Build = "_IsTesterBuild _IsDemo !_ShowPreStartTesterNotice" }.Run("seconds 16\\nscreen\\n");
			// The tester and demo marks and the pirate edition all appear in the label.
			Assert.Contains("uiMainMenu/txtVersionInfo: [Ep2 v1.0 TEST DEMO Pirate Edition ]", log);
		}

		static CMHeadlinerEp2MainMenuPiracyChecker Checker(bool inSpoof, bool inDisableStart)
		{
			GameObject logo = new GameObject("Logo");
			// The object stays inactive while the fields are filled, so the component sees them
			// when it is switched on at the end.
			logo.SetActive(false);
			CMHeadlinerEp2MainMenuPiracyChecker p = logo.AddComponent<CMHeadlinerEp2MainMenuPiracyChecker>();
			p._SpoofPirated = inSpoof;
			p._DisableStartButtons = inDisableStart;
			p._LogoNormalSubtitle = new GameObject("Normal");
			p._LogoPirateSubtitle = new GameObject("Pirate");
			p._ButtonsToDisable.Add(new GameObject("btnStart").AddComponent<Button>());
			p._ObjectsToEnable.Add(new GameObject("PirateNotice"));
			p._ObjectsToDisable.Add(new GameObject("StoreLink"));
			logo.SetActive(true);
			return p;
		}

		static bool Pirate(CMHeadlinerEp2MainMenuPiracyChecker p)
		{
			// Checks that every object the checker controls agrees with the pirate subtitle, then
			// returns that state.
			bool look = p._LogoPirateSubtitle.activeSelf;
			Assert.Equal(look, !p._LogoNormalSubtitle.activeSelf);
			Assert.Equal(look, p._ObjectsToEnable[0].activeSelf);
			Assert.Equal(look, !p._ObjectsToDisable[0].activeSelf);
			return look;
		}

		static void Frames(int n) { for (int i = 0; i < n; ++i) Engine.Step(1f / 30f); }

		[Fact]
		public void ANonSteamCopyKeepsTheNormalLookUnlessSpoofedAndStartButtonsStopOnlyWhenSetTo()
		{
			World.NewGame(World.TempDir());
			CGameBuildInfo build = CGameBuildInfo.Get();
			// The host build is Steam and counts as pirated. Clearing _IsSteam makes it count as
			// legitimate until finally restores it.
			Assert.True(build.IsPirated());
			build._IsSteam = false;
			try
			{
				Assert.False(build.IsPirated());
				CMHeadlinerEp2MainMenuPiracyChecker legit = Checker(false, true);
				CMHeadlinerEp2MainMenuPiracyChecker spoofed = Checker(true, true);
				// The spoofed checker takes the pirate look on the sixth frame, not before.
				Frames(5);
				Assert.False(Pirate(spoofed));
				Frames(1);
				Assert.True(Pirate(spoofed));
				// With _DisableStartButtons set, the pirate look also makes the start button
				// non-interactable.
				Assert.False(spoofed._ButtonsToDisable[0].interactable);
				Frames(5);
				// An unspoofed checker on a legitimate build keeps the normal look and its
				// buttons.
				Assert.False(Pirate(legit));
				Assert.True(legit._ButtonsToDisable[0].interactable);

				// The GAME.SpoofPirated config makes the build itself count as pirated. Even an
				// unspoofed checker then turns pirate, and its buttons stay usable when it is not
				// set to disable them.
				Globals.sCfg.SetBool("GAME.SpoofPirated", true);
				Assert.True(build.IsPirated());
				CMHeadlinerEp2MainMenuPiracyChecker configured = Checker(false, false);
				Frames(6);
				Assert.True(Pirate(configured));
				Assert.True(configured._ButtonsToDisable[0].interactable);
			}
			finally
			{
				build._IsSteam = true;
				Globals.sCfg.Remove("GAME.SpoofPirated");
			}
		}
	}
}
