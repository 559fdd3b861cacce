/*
 * Runs the game from a save made for a chosen day and var setup, through Continue and into the
 * street, and checks what the street spawns and plays. That covers encounters, chatters, pukers,
 * graffiti, police and mapped groups, rain, cars, music, signs, scripted events and the corner
 * scene. Saved writes the save through the in-process World into the host's persistent directory
 * before the run starts. The Debug config turns on the manager logs that most assertions read.
 * Walk and the explicit "screen" and "sounds" commands add dumps that the tests split and search
 * in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>What fills the street each day, from a game saved on a given day: Continue, the boss's
	/// conversation turned down, and the street (its zones at x 10, 20, 30, the corner at 40, the end at 45).</summary>
	public class StreetLifeTests
	{
		/// <summary>
		/// After Continue, Submit steps through the boss's lines, Option2 turns the conversation
		/// down, and the final wait lets the street fill.
		/// </summary>
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\npress Submit\\npress Submit\\npress Submit\\npress Submit\\n"
			+ "click FungusStage(Clone)/MenuDialog/ButtonPanel/Option2\\nframes 2\\npress Submit\\nseconds 3\\n";
		const string Debug = "[DEBUG]\nLogStreetEncounterManager = 1\nLogStreetChatterManager = 1\nLogStreetGraffitiManager = 1\n";

		/// <summary>A game saved on inDay, with its vars set by inSetup.</summary>
		static HostRun Saved(int inDay, Action<CMHeadlinerEp2ScenarioVars> inSetup = null, string inConfig = Debug)
		{
			// The config is passed to the host at creation, so each test chooses its own log and
			// street switches.
			HostRun host = new HostRun(inConfig);
			World.NewGame(Path.Combine(host.Dir, "persistent"));
			World.Vars._PlayerFirstName = "Bob";
			World.Vars._CurrentDay = inDay;
			World.Vars._Money = 10;
			// Rain is off by default so that only the rain test hears it. inSetup runs after these
			// defaults and can override any of them.
			World.Vars._IsRaining = false;
			inSetup?.Invoke(World.Vars);
			World.SaveGameMan().SaveGame();
			return host;
		}

		/// <summary>Walks right for inSeconds, looking at the screen and listening every second.</summary>
		static string Walk(int inSeconds)
		{
			// Each second adds one "sounds" listing and one screen dump, which the tests index to
			// tell apart what changed along the walk.
			return string.Concat(Enumerable.Repeat("hold RightArrow 1\\nsounds\\nscreen\\n", inSeconds));
		}

		[Fact]
		public void EncountersSpawnTheMustShowsAndWeightedPicksSayTheirCsvLinesAndTheirDaysAreSaved()
		{
			HostRun host = Saved(1);
			string log = host.Run(ToStreet + Walk(13) + "hold RightArrow 2\\nseconds 2\\n" + StreetNpcTests.ToBed + "seconds 2\\n");
			// Two required encounters plus the one spawned random each for street, politics and
			// crime make the five day-1 spawn lines checked below.
			Assert.Matches(@"Spawned Street Encounters: 2 required and randoms: \n\[shop\] spawned 0 \(out of 0\)\n\[companions\] spawned 0 \(out of 0\)\n"
				+ @"\[street\] spawned 1 \(out of \d\)\n\[politics\] spawned 1 \(out of 1\)\n\[crime\] spawned 1 \(out of 1\)", log);
			// The shopkeeper says its CSV line, the mugger (whose line reads "null") its template's own.
			Assert.Contains("Bubble0/Canvas/Text: Fresh stock today!", log);
			Assert.Contains("Bubble0/Canvas/Text: Nice shoes. Hand them over.", log);
			Assert.DoesNotContain("Welcome, welcome.", log);
			// {5} needs exactly five state lines in a row, each with day 1 as its spawn day.
			Assert.Matches(@"CMStreetEncounterDataState State:\n(\t\w+ spawned on day 1\n){5}", log);
			// The spawn days outlive the run because they are written into the single save file.
			Assert.Contains("enc_mugger", File.ReadAllText(Directory.GetFiles(Path.Combine(host.Dir, "persistent", "saves")).Single()));
		}

		[Fact]
		public void ChattersSayTheirLinesOneAfterAnotherInBubblesThenGoAndPukersComeWithTheDays()
		{
			string log = Saved(0).Run(ToStreet + Walk(8) + "seconds 4\\nscreen\\n");
			Assert.Contains("Spawning 0 pukers...", log);
			Assert.Contains("> Spawning Street chatter [chat_paper_d0] at chatter_spot_bakery", log);
			// There is no Skip here, so index 0 is the log before any dump, and first > 0 requires
			// the line to be in a real dump.
			string[] screens = log.Split("scene: ");
			int first = Array.FindIndex(screens, s => s.Contains("Bubble0/Canvas/Text: Did you read the paper this morning?"));
			int second = Array.FindIndex(screens, s => s.Contains("Bubble1/Canvas/Text: Only the headlines. Same as always."));
			Assert.True(first > 0 && second > first);
			// By the time the reply shows, the first line's bubble is gone.
			Assert.DoesNotContain("Did you read the paper", screens[second]);
			Assert.DoesNotContain("Only the headlines", screens.Last());

			log = Saved(2).Run(ToStreet);
			Assert.Matches(@"Spawning [1-4] pukers\.\.\.", log);
			// The chatter is tied to day 0, so it does not come back on day 2.
			Assert.DoesNotContain("Spawning Street chatter [chat_paper_d0]", log);
		}

		[Fact]
		public void GraffitiShowsTheDaysRequiredOneWrappedAndTranslatedAndFewerAsThePoliceVarRises()
		{
			string log = Saved(0, null, Debug + "[GAME]\nLanguage = french\n").Run(ToStreet + "screen\\n");
			Assert.Contains("Set Max Graffitis to 5 (_Police: 0", log);
			// The wall's text is wrapped onto two lines, while its French line is set on the child
			// text.
			Assert.Contains("Graffitis/graffiti_wall(Clone): THE NEWS IS WHAT\nWE SAY IT IS", log);
			Assert.Contains("Graffitis/graffiti_wall(Clone)/Canvas/txtGraffitiLocalized: L'INFO C'EST NOUS QUI LA FAISONS", log);
			// One of the two in the "random" group.
			Assert.Equal(3, Regex.Matches(log, @"Graffitis/graffiti_\w+\(Clone\): ").Count);

			log = Saved(0, v => v._Police = 4).Run(ToStreet + "screen\\n");
			// Raising _Police from 0 to 4 lowers the cap from 5 to 1.
			Assert.Contains("Set Max Graffitis to 1 (_Police: 4", log);
			Assert.Single(Regex.Matches(log, @"Graffitis/graffiti_\w+\(Clone\): "));
			// With one graffiti left, the wall's localized text is empty.
			Assert.Contains("Graffitis/graffiti_wall(Clone)/Canvas/txtGraffitiLocalized: \n", log);
		}

		[Fact]
		public void PoliceDronesBigCopsAndMappedGroupsComeInNumbersMappedFromTheirVars()
		{
			string log = Saved(1, v => { v._Police = 0; v._Alcohol = -4; }).Run(ToStreet);
			// The double space is part of the log line. With _Police at 0, one police officer
			// spawns and no drone.
			Assert.Contains("Spawning  1 police 0", log);
			Assert.DoesNotContain(" drone ", log);
			// An _Alcohol of -4 lies below the Drunks range [-2:4], so no drunks group is logged.
			Assert.DoesNotContain("Mapped Group: Drunks", log);

			log = Saved(1, v => { v._Police = 4; v._Alcohol = 4; v._Nationalism = 2; }).Run(ToStreet);
			Assert.Contains("Spawning  6 police 1", log);
			Assert.Contains("Spawning  4 drone 1", log);
			Assert.Contains("Spawning  1 megacop 0.5", log);
			// 4 is the top of the Drunks range and maps to 6, while the Patriots' 2 in [0:4] maps
			// to 2.
			Assert.Contains("Mapped Group: Drunks, count: 6(_Alcohol=4 range [-2:4]", log);
			Assert.Contains("Mapped Group: Patriots, count: 2(_Nationalism=2 range [0:4]", log);
		}

		[Fact]
		public void RainCarsAndTheVolumesMusicAndSignComeAndGoAsThePlayerWalks()
		{
			string log = Saved(0, v => v._IsRaining = true).Run(ToStreet + "sounds\\n" + Walk(10));
			// heard[0] is the log before the first listing, and heard[1] is the listing right
			// after entering the street.
			string[] heard = log.Split("> sounds");
			Assert.Contains("sound: StreetAmbiance", heard[1]);
			Assert.Contains("sound: RainLoop", heard[1]);
			Assert.Contains("sound: CarEngine", heard[1]);
			Assert.Contains("sound: StreetTheme", heard[2]); // after its delay
			// The bakery's sign at x 15 fades in and out; the bar at x 24 plays its jukebox over the
			// street's music and ambience, which come back after it.
			int sign = Array.FindIndex(heard, s => s.Contains("BakerySign/txtSign: Fresh bread every morning"));
			// The bar's chunk is the first one where the jukebox plays and the street theme does
			// not.
			int bar = Array.FindIndex(heard, s => s.Contains("sound: BarJukebox") && !s.Contains("sound: StreetTheme"));
			Assert.True(sign > 1 && bar > sign);
			Assert.DoesNotContain("BakerySign/txtSign", heard[bar]);
			Assert.Contains("sound: StreetTheme", heard.Last());
			Assert.DoesNotContain("BarJukebox", heard.Last());

			// The config switches skip the cars manager, so no engine is heard.
			log = Saved(0, null, "[STREET]\nCarsEnabled = 0\nRainEnabled = 0\n").Run(ToStreet + "sounds\\n");
			Assert.Contains("CMStreetCarsManager SKIPPING - config override", log);
			Assert.DoesNotContain("sound: CarEngine", log);
		}

		[Fact]
		public void ScriptNamedEventsPanicSummonPoliceChangeTheMusicAndShowTheirObjectAfterTheDelay()
		{
			// With _Police at 2, screens[1] is dumped at once and screens[2] after three seconds,
			// which shows the event's object appearing only after its delay.
			string log = Saved(1, v => v._Police = 2).Run(ToStreet + "sounds\\nscreen\\nseconds 3\\nscreen\\n");
			Assert.Contains("Script Child Disabled: _CurrentDay==1&&_Police<=1", log);
			Assert.Contains("Script Child Enabled: _Police>=2", log);
			// A script starting with "//" is neither enabled nor disabled.
			Assert.Contains("Script Child Ignored: //_CurrentDay==5", log);
			Assert.Contains("Street Summoning Police at: (22.0, 0.0, 0.0)", log);
			Assert.Contains("sound: PoliceSirens", log);
			string[] screens = log.Split("scene: ");
			Assert.DoesNotContain("POLICE LINE", screens[1]);
			Assert.Contains("_Police>=2/PoliceTape/txtTape: POLICE LINE - DO NOT CROSS", screens[2]);

			// With _Police left as the new game sets it, the other event starts a panic at x 33
			// and no police are summoned.
			log = Saved(1).Run(ToStreet);
			Assert.Contains("Street Panic Started at: (33.0, 0.0, 0.0)", log);
			Assert.DoesNotContain("Street Summoning Police at: (22.0", log);
		}

		[Fact]
		public void TheCornerSceneIdlesThePassersByThenRemovesThoseThereAndTheirChatterEndsWithoutThem()
		{
			// Thirteen seconds of walking reach the corner scene but not the street's end.
			string log = Saved(0).Run(ToStreet + Walk(13) + "seconds 3\\nscreen\\nsounds\\n");
			Assert.DoesNotContain("Street End reached!", log);
			Assert.Contains("Bubble0/Canvas/Text: Did you hear what happened here?", log);
			Assert.Contains("sound: CornerSting", log);
			// The crowd is removed before its chatter ends, which logs this line, and the
			// assertion below requires that no exception follows.
			Assert.Contains("CornerCrowd/Dialogue has null speakers", log);
			Assert.DoesNotContain("Exception", log);
		}
	}
}
