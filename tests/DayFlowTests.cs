// The day flow in this process (no player path reaches DayAdvance yet): the host's scene builders,
// its input script and the game's persistent objects; the stats ping goes to a loopback listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Headliner;
using Headliner.Newspapers;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class DayFlowTests : IDisposable
	{
		/// <summary>
		/// The port is 20000 plus the process id mod 20000, so it lies from 20000 to 39999; process
		/// 45678, for one, listens on 25678.
		/// </summary>
		static readonly string sPingUrl = "http://127.0.0.1:" + (20000 + Environment.ProcessId % 20000) + "/ping/";
		/// <summary>
		/// One listener serves the whole process: the first test instance starts it, and it is
		/// never stopped. sPings holds each request's query string and is locked because Answer
		/// runs on a listener thread.
		/// </summary>
		static HttpListener sServer;
		static readonly List<string> sPings = new List<string>();

		/// <summary>
		/// The game's log is read from Console, so each test redirects it to _Log, and Dispose
		/// restores the writer that was there before.
		/// </summary>
		readonly TextWriter _Out = Console.Out;
		readonly StringWriter _Log = new StringWriter();

		public DayFlowTests()
		{
			if (sServer == null)
			{
				sServer = new HttpListener();
				sServer.Prefixes.Add(sPingUrl);
				sServer.Start();
				sServer.BeginGetContext(Answer, null);
			}
			Console.SetOut(_Log);
		}

		static void Answer(IAsyncResult inResult)
		{
			// The next accept is armed before this request is handled, so a later ping is still
			// taken. The body OK is what the Pingster logs as its response.
			HttpListenerContext c = sServer.EndGetContext(inResult);
			sServer.BeginGetContext(Answer, null);
			lock (sPings) sPings.Add(c.Request.Url.Query);
			byte[] ok = Encoding.UTF8.GetBytes("OK");
			c.Response.OutputStream.Write(ok, 0, ok.Length);
			c.Response.Close();
		}

		public void Dispose()
		{
			// Loading Empty and stepping one frame leaves none of this test's scene running. The
			// keys tests may set are removed because Globals.sCfg outlives a test.
			SceneManager.LoadScene("Empty");
			Engine.Step(1f / 30f);
			RemoveTestKeys();
			Console.SetOut(_Out);
		}

		static void RemoveTestKeys()
		{
			foreach (string key in new[] { "PINGSTER.BaseUrl", "PINGSTER.LogResponse", "PINGSTER.IsEnabled", "GAME.SaveOnNewDay", "SCENARIOVARS.ForceCityEnd", "SCENARIOVARS.ForceBroShowPerformedWell" }) Globals.sCfg.Remove(key);
		}

		/// <summary>A new game whose saves go under inPersistent (its folder made, as the main menu's slot list
		/// makes it), with the stats ping pointed at the listener.</summary>
		static void NewGame(string inPersistent, string inConfig = "")
		{
			World.NewGame(inPersistent);
			World.SaveGameMan();
			Engine.SceneBuilder = Host.Scenes.Build;
			// inConfig is appended inside the PINGSTER section, so a bare "IsEnabled = 0" is a
			// Pingster key, while a "[GAME]" header opens a new section. The old Pingster is
			// destroyed at once, and a new one is added only after these keys are parsed.
			Globals.sCfg.ParseTextData("[PINGSTER]\nBaseUrl = " + sPingUrl + "\nLogResponse = 1\n" + inConfig);
			UnityEngine.Object.DestroyImmediate(CPingster.Get().gameObject);
			new GameObject("Pingster").AddComponent<CPingster>();
		}

		/// <summary>Loads the scene, runs the input script, and returns what was logged meanwhile.</summary>
		string Play(string inScene, string inScript)
		{
			SceneManager.LoadScene(inScene);
			return Run("frames 1\n" + inScript);
		}

		string Run(string inScript)
		{
			// The StringBuilder's length marks where this run's output begins. Lines are split on
			// real newlines here, unlike the escaped ones HostRun takes.
			int from = _Log.GetStringBuilder().Length;
			Host.Script script = new Host.Script();
			foreach (string line in inScript.Split('\n')) script.Run(line);
			return _Log.ToString().Substring(from);
		}

		static string SaveFile(string inPersistent) { return Directory.GetFiles(Path.Combine(inPersistent, "saves"), "slot_*.sav").Single(); }

		[Fact]
		public void ADayAdvancesSavesAndTheCardTypesTheDayBeforeTheMorning()
		{
			HostRun host = new HostRun();
			string persistent = Path.Combine(host.Dir, "persistent");
			NewGame(persistent);
			World.Vars._PlayerFirstName = "Ann";
			World.Vars._CurrentDay = 1;
			CMScenarioInfo.Get()._StartDayOfTheWeek = 5;

			// Day 1 advances to day 2, which the card shows as Day 3, and the next advance to day
			// 3 shows as Day 4 in the menu: the displayed day is one more than the internal one.
			// The typewriter clip is still playing about 3 s in.
			string log = Play("DayAdvance", "seconds 0.5\nscreen\nseconds 2.5\nscreen");
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name.StartsWith("sfxTypewriter"));
			log += Run("seconds 3\nscreen");
			Assert.Contains("Advanced to Day 2", log);
			Assert.Contains("Money Bonus Today: 30", log);
			Assert.Contains("_InGameDay: 2", File.ReadAllText(SaveFile(persistent)));
			// Each screen dump starts with "scene: ", so splitting on it gives one piece per dump,
			// in order; the first is taken about 0.5 s after loading, when the card has typed
			// nothing but the cursor.
			string[] screens = log.Split("scene: ").Skip(1).ToArray();
			Assert.StartsWith("DayStart", screens[0]);
			Assert.Contains("uiDayStart/txtGameSaved: Game saved.", screens[0]);
			Assert.Contains("uiDayStart/txtDay: _", screens[0]);
			Assert.Contains("uiDayStart/txtDay: Day 3\nMo_", screens[1]);
			Assert.StartsWith("BossOffice", screens[2]);

			log = Play("DayAdvance", "seconds 1");
			Assert.Contains("Advanced to Day 3", log);
			Assert.Contains("_InGameDay: 3", File.ReadAllText(SaveFile(persistent)));
			log = host.Run("seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nscreen\\n");
			Assert.Contains("<b>Ann Doe</b>\nDay 4", log);
		}

		[Fact]
		public void TheFirstDayCardGreetsThePlayerInTheChosenLanguage()
		{
			NewGame(World.TempDir());
			World.Vars._PlayerFirstName = "Ann";
			CLocalizer.Get().ChangeLanguage("french");
			try
			{
				string log = Play("DayAdvance", "seconds 5\nscreen\nseconds 6\nscreen");
				// A new game's first advance lands on day 0, whose card types a welcome text
				// instead of a day number.
				Assert.Contains("Advanced to Day 0", log);
				Assert.Contains("uiDayStart/txtGameSaved: Partie sauvegardée.", log);
				Assert.Matches("uiDayStart/txtDay: Bienvenue pour ton premier.*_", log);
				Assert.Equal("BossOffice", SceneManager.GetActiveScene().name);
			}
			finally
			{
				RemoveTestKeys();
				CLocalizer.Get().ChangeLanguage("english");
			}
		}

		[Fact]
		public void TheDayCardPingsTheStatsServerWithTheDayOnlyWhenEnabled()
		{
			NewGame(World.TempDir());
			World.Vars._CurrentDay = 4;
			string pid = World.Vars._PlaythruID;
			lock (sPings) sPings.Clear();
			string log = Play("DayStart", "");
			// The ping goes out over real HTTP, so single frames alternate with 20 ms sleeps, up
			// to 150 times (at least 3 s), until the Pingster logs the reply.
			for (int i = 0; i < 150 && !log.Contains("Pingster:"); ++i, Thread.Sleep(20)) log += Run("frames 1");
			Assert.Contains("Pingster: Response: OK [URL: " + sPingUrl, log);
			string ping = Assert.Single(sPings);
			Assert.Contains("event_id=ping", ping);
			Assert.Contains("s_pid=" + pid, ping);
			Assert.Contains("hnn_scenario_day=4", ping);

			// With IsEnabled = 0, 1 s of game time plus 300 ms of waiting must add no request to
			// the one from before.
			NewGame(World.TempDir(), "IsEnabled = 0\n");
			Play("DayStart", "seconds 1");
			Thread.Sleep(300);
			Assert.Single(sPings);
		}

		/// <summary>
		/// A full build stays on day 13, goes to the end screen and adds no DayAdvance save, while
		/// day 12 moves to 13 and saves. A demo continues after day 0 but ends after day 2, and a
		/// PAX demo ends after day 0; neither saves. SaveOnNewDay = 0 moves on without a save.
		/// </summary>
		[Theory]
		[InlineData("", 13, 13, "EndScreen", false)]
		[InlineData("", 12, 13, "DayStart", true)]
		[InlineData("demo", 0, 1, "DayStart", false)]
		[InlineData("demo", 2, 3, "EndScreen_Demo", false)]
		[InlineData("pax", 0, 1, "EndScreen_Demo", false)]
		[InlineData("nosave", 3, 4, "DayStart", false)]
		public void TheLastDayADemoAndAutosaveOffChooseTheNextSceneAndTheSave(string inBuild, int inDay, int inDayAfter, string inScene, bool inSaved)
		{
			string persistent = World.TempDir();
			NewGame(persistent, inBuild == "nosave" ? "[GAME]\nSaveOnNewDay = 0\n" : "");
			World.Vars._CurrentDay = inDay;
			CGameBuildInfo.Get()._IsDemo = inBuild == "demo";
			CGameBuildInfo.Get()._IsPAXDemo = inBuild == "pax";
			// The build flags sit on a shared object, so finally clears them for later tests.
			try
			{
				string log = Play("DayAdvance", "frames 2");
				Assert.Equal(inDayAfter, World.Vars._CurrentDay);
				Assert.Equal(inScene, SceneManager.GetActiveScene().name);
				Assert.Equal(inDay != inDayAfter, log.Contains("Money Bonus Today"));
				// DayAdvance's own save; the end screen then saves the completed game itself.
				Assert.Equal(inSaved, Directory.Exists(Path.Combine(persistent, "saves")) && Directory.GetFiles(Path.Combine(persistent, "saves")).Any(f => !File.ReadAllText(f).Contains("_IsPlaythruCompleted: True")));
			}
			finally { CGameBuildInfo.Get()._IsDemo = CGameBuildInfo.Get()._IsPAXDemo = false; }
		}

		static CMHeadlinerEp2ScenarioVars Day(int inDay, params string[] inApproved)
		{
			World.NewGame(World.TempDir());
			// The game is put on the day before inDay, and each named paper is approved (true)
			// before the caller runs StartNewDay.
			World.Vars._CurrentDay = inDay - 1;
			foreach (string paper in inApproved) CMNewspaperDataState.Get().ApproveOrBan(paper, true);
			return World.Vars;
		}

		[Fact]
		public void StampedPapersOfRecentDaysSetTheBiasesThatTheDaysOutcomesRead()
		{
			CMHeadlinerEp2ScenarioVars v = Day(4, "d0_health_clinics", "d0_CityParade", "d0_NightPatrols");
			CMNewspaperDataState.Get().ApproveOrBan("d1_bridge:1", false);
			v.StartNewDay();
			Assert.Equal((1, 1, 1, 0), (v._Health, v._Nationalism, v._Police, v._Alcohol));
			Assert.True(v._HealthNationalized);

			v = Day(10, "d0_CityParade", "d1_bridge:0");
			CMNewspaperDataState.Get().GetPaperState("d1_bridge:0")._DayShown = 1;
			v.StartNewDay();
			Assert.Equal(1, v._Nationalism);
			Assert.False(v._BossTakenAway);

			v = Day(6, "d1_bridge:1", "late_parade_ban");
			v._PlaythruN = 1;
			v.StartNewDay();
			Assert.Equal(CMHeadlinerEp2ScenarioVars.EIncident1Type.TruckHitter, v._Incident1_Type);
		}

		[Fact]
		public void TheLastWorkingDayDecidesTheJobAndTheLife()
		{
			// On the last working day three news penalties get the player fired but leave them
			// alive. The parade or the night patrols approved on day 0 give other job and life
			// endings.
			CMHeadlinerEp2ScenarioVars v = Day(13);
			v._NewsPenaltyCount = 3;
			v.StartNewDay();
			Assert.Equal((CMHeadlinerEp2ScenarioVars.EPlayerJobEnding.Fired, CMHeadlinerEp2ScenarioVars.EPlayerLifeEnding.Alive), (v._PlayerJobEnding, v._PlayerLifeEnding));

			v = Day(13, "d0_CityParade");
			v.StartNewDay();
			Assert.Equal((CMHeadlinerEp2ScenarioVars.EPlayerJobEnding.PromotedToMinister, CMHeadlinerEp2ScenarioVars.EPlayerLifeEnding.KilledByCon, true), (v._PlayerJobEnding, v._PlayerLifeEnding, v._PlayerDied));

			v = Day(13, "d0_NightPatrols");
			v.StartNewDay();
			Assert.Equal((CMHeadlinerEp2ScenarioVars.EPlayerJobEnding.BossHappy, CMHeadlinerEp2ScenarioVars.EPlayerLifeEnding.KilledByConPrevented), (v._PlayerJobEnding, v._PlayerLifeEnding));
		}

		[Fact]
		public void PetsDecayPenaltiesCutTheBonusAndForcedKeysOverride()
		{
			// With both pets adopted, a dog feed of -3 makes the dog run away. The drone's energy
			// only drops from -1 to -2, without it leaving. Two issued penalties give a count of 2
			// and a bonus of 11.
			CMHeadlinerEp2ScenarioVars v = Day(5);
			v._DogAdopted = v._DronnoAdopted = true;
			v._DogFeed = -3;
			v._DogMood = 2;
			v._DronnoEnergy = -1;
			v._Incident0_BlamedAlcohol = true;
			v._NewsPenaltyBroAD = v._NewsPenaltyConStart = CMHeadlinerEp2ScenarioVars.ENewsPenalty.Issued;
			v.StartNewDay();
			Assert.Equal((true, -2, false), (v._DogRanAway, v._DronnoEnergy, v._DronnoRanAway));
			Assert.True(v._NewsLostBetterBuzzFunding);
			Assert.Equal(2, v._NewsPenaltyCount);
			Assert.Equal(11, v._MoneyBonusToday);

			// Forced keys stay in Globals.sCfg for the rest of the test, so ForceCityEnd is still
			// set in the last part. Dispose removes them.
			Globals.sCfg.SetStr("SCENARIOVARS.ForceCityEnd", "impeachment");
			v = Day(11, "d0_CityParade");
			v.StartNewDay();
			Assert.Equal(CMHeadlinerEp2ScenarioVars.ECityEnding.Impeachment, v._CityEnding);
			Assert.True(v._Evie_Deported);

			Globals.sCfg.SetBool("SCENARIOVARS.ForceBroShowPerformedWell", true);
			v = Day(7);
			v.StartNewDay();
			Assert.True(v._BroShow_PerformedWell);
		}
	}
}
