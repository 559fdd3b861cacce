// The companions and the home. From the start: the stray dog adopted in the street, named at home and
// talked to, the bed on to DayAdvance. In this process (the host's builders and input script): Home from
// x 0 with the bowl at -8, the dog at -4, the jukebox 4, mirror 8, radio 12, couch 16, wall painter 20;
// the street's stray dog at x 33 and Dronno at 35 (their trigger at 39).
using System;
using System.IO;
using System.Linq;
using Headliner;
using Headliner.AI;
using HeadlinerEp2;
using HeadlinerEp2.AI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class HomeTests : IDisposable
	{
		/// <summary>
		/// The option's number is appended, as in "Option1" for the first answer.
		/// </summary>
		const string Option = "click FungusStage(Clone)/MenuDialog/ButtonPanel/Option";
		/// <summary>
		/// The console is captured for each test and restored in Dispose. xUnit makes a new
		/// instance for each test, so each test starts a new game with an empty log.
		/// </summary>
		readonly TextWriter _Out = Console.Out;
		readonly StringWriter _Log = new StringWriter();

		public HomeTests()
		{
			Console.SetOut(_Log);
			World.NewGame(World.TempDir());
			Engine.SceneBuilder = Host.Scenes.Build;
		}

		public void Dispose()
		{
			// Loading the Empty scene and stepping once unloads the test's scene before the next
			// test builds its own.
			SceneManager.LoadScene("Empty");
			Engine.Step(1f / 30f);
			Console.SetOut(_Out);
		}

		string Play(string inScene, string inScript)
		{
			SceneManager.LoadScene(inScene);
			// Five frames let the loaded scene start before the script runs.
			return Run("frames 5\n" + inScript);
		}

		string Run(string inScript)
		{
			// Remembers where the log ended, so only the output of this script is returned.
			int from = _Log.GetStringBuilder().Length;
			Host.Script script = new Host.Script();
			foreach (string line in inScript.Split('\n')) script.Run(line);
			return _Log.ToString().Substring(from);
		}

		/// <summary>
		/// Single throws unless exactly one such component is in the scene.
		/// </summary>
		static T One<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }
		static float PlayerX { get { return CMStreetLogic.PlayerGO.transform.position.x; } }
		/// <summary>
		/// The text table's lines go through the same preparing step as in the game, so they match
		/// what the bubbles show.
		/// </summary>
		static string[] Lines(string inID) { return CTextTable.GetBrokenByLine(inID).Select(l => CTextPreparer.Get().Prepare(l, "test")).ToArray(); }

		static void AdoptedDog(int inMood, int inFeed)
		{
			World.Vars._DogAdopted = true;
			World.Vars._DogWasNamed = true;
			World.Vars._DogName = "rex";
			World.Vars._DogMood = inMood;
			World.Vars._DogFeed = inFeed;
		}

		[Fact]
		public void TheStrayDogAdoptedInTheStreetIsNamedAtHomeAndAnswersToItsName()
		{
			// A day's street (a new game's is the intro, which ends before home).
			HostRun host = new HostRun();
			// The save is made before the run, so the run continues a day's street rather than a
			// new game's intro.
			MainMenuTests.Save(Path.Combine(host.Dir, "persistent"), "John", 3, 10);
			string namer = "uiDogNamer_instance/";
			// Walks back to the dog, talks and adopts it, walks home, fills in the namer, presses
			// Pause while the namer is open, then talks to the dog at home and goes to bed.
			string log = host.Run(StreetNpcTests.ToDayStreet + "hold RightArrow 8\\nseconds 3\\n"
				+ "hold LeftArrow 0.4\\nseconds 0.5\\npress Submit\\nseconds 1\\npress Submit\\npress Submit\\n" + Option + "1\\nframes 2\\npress Submit\\nseconds 2\\n"
				+ "hold RightArrow 5\\nseconds 3\\nscreen\\ntype " + namer + "txtName rex\\nclick " + namer + "chkMale\\nset " + namer + "sldAge 7\\npress Pause\\nseconds 1.5\\nscreen\\n"
				+ "click " + namer + "btnDone\\nseconds 1\\nhold LeftArrow 1.3\\nseconds 0.5\\npress Submit\\nseconds 1\\npress Submit\\npress Submit\\nseconds 2\\n"
				+ "hold RightArrow 6.4\\npress Submit\\nseconds 3\\n");
			Assert.Contains("Say: Dog: Woof! Woof!", log);
			Assert.Contains("Say: John: Come on then. You're with me now.", log);
			Assert.Matches(@"Street End reached!\n(.*\n)*?.*Loading Scene: Home\n", log);
			// The namer's age reads 3 at first and 7 after the slider is set.
			Assert.Contains("uiDogNamer_instance/txtAge: 3", log);
			Assert.Contains("uiDogNamer_instance/txtAge: 7", log);
			// The Pause press while the namer is open does not pause the game.
			Assert.DoesNotContain("Paused", log);
			Assert.Contains("Say: rex: Woof!", log);
			Assert.Contains("Say: John: Who's a good dog, Rex? Yes, you are.", log);
			Assert.Contains("Loading Scene: DayAdvance", log);
			// The run leaves exactly one save file.
			string save = File.ReadAllText(Directory.GetFiles(Path.Combine(host.Dir, "persistent", "saves")).Single());
			foreach (string v in new[] { "_DogAdopted: true", "_DogWasNamed: true", "_DogName: \"rex\"", "_DogIsMale: false", "_DogAge: 7", "_DronnoAdopted: false" })
				Assert.Contains(v, save);
		}

		[Theory]
		[InlineData("dog", 1)]
		[InlineData("dog", 2)]
		[InlineData("dronno", 1)]
		[InlineData("dronno", 2)]
		public void ACompanionFollowsOffersToTalkAndIsAdoptedOrLeftByTheAnswer(string inWho, int inOption)
		{
			bool dog = inWho == "dog";
			// Day 0 is set because a new game starts with the intro street.
			World.Vars._CurrentDay = 0; // a day's street (a new game's is the intro)
			Play("Street", "");
			Transform who = (dog ? (Component)One<CMHeadlinerEp2StreetAI_Dog>() : One<CMHeadlinerEp2StreetAI_Dronno_Streets>()).transform;
			GameObject zone = who.Find(dog ? "izStrayDog" : "izDronno").gameObject;
			// The player is put just short of the dog (x 33) or just past Dronno (x 35), outside
			// their trigger, so the zone stays off at first.
			CMStreetLogic.Get().TeleportPlayerTo(new Vector3(dog ? 30.5f : 36f, 0f, 0f));
			Run("seconds 1.5");
			Assert.False(zone.activeSelf);
			// The dog comes to the player. For Dronno, the player walks right past the trigger and
			// back left, and Dronno follows.
			string log = Run(dog ? "seconds 1\nhold RightArrow 0.2" : "hold RightArrow 2\nseconds 1\nhold LeftArrow 0.7");
			// The dog moves left of 32.5 from its start at 33; Dronno moves right of 38 from 35.
			Assert.True(dog ? who.position.x < 32.5f : who.position.x > 38f, "it follows");
			Assert.True(zone.activeSelf);
			log += Run("press Submit\nseconds 1\npress Submit\npress Submit\n" + Option + inOption + "\nframes 2\npress Submit\nseconds 2");
			Assert.Matches(dog ? "Say: .*: Woof! Woof!" : "Say: Dronno: BZZT. UNIT DRONNO. OWNER NOT FOUND.", log);
			Assert.Equal(inOption == 1, dog ? World.Vars._DogAdopted : World.Vars._DronnoAdopted);
			// Answering one companion never adopts the other.
			Assert.False(dog ? World.Vars._DronnoAdopted : World.Vars._DogAdopted);

			float x = who.position.x;
			// Sending the player back to x 20 shows the difference: an adopted companion closes
			// more than 5 units of the gap, and one left behind stays where it was to two places.
			CMStreetLogic.Get().TeleportPlayerTo(new Vector3(20f, 0f, 0f));
			Run("seconds 3");
			if (inOption == 1) Assert.True(who.position.x < x - 5f, "an adopted companion follows");
			else Assert.Equal(x, who.position.x, 2);
		}

		[Theory]
		[InlineData(0, 0, true)]
		[InlineData(-1, 3, false)]
		[InlineData(3, -1, false)]
		public void TheDogAtHomeRunsAboutWhenFedAndHappyElseSkulksOrBarksEachForAWhile(int inMood, int inFeed, bool inGood)
		{
			// Mood and feed of 0 count as good, and a negative value in either counts as bad.
			AdoptedDog(inMood, inFeed);
			Play("Home", "");
			CMHeadlinerEp2StreetAI_DogHome home = One<CMHeadlinerEp2StreetAI_DogHome>();
			// The brain component itself is allowed as well as the states of the chosen set.
			Type[] allowed = (inGood ? home._AiStatesGood : home._AiStatesBad).Select(s => s.GetType()).Append(typeof(CMHeadlinerEp2StreetAI_DogHome)).ToArray();
			CMStreetAI_Base last = null;
			float since = 0f;
			int stints = 0;
			// Runs for 25 seconds at 30 frames a second, with exactly one state enabled in every
			// frame.
			for (int i = 0; i < 30 * 25; ++i)
			{
				Host.Script.Frames(1);
				since += 1f / 30f;
				CMStreetAI_Base now = home.GetComponents<CMStreetAI_Base>().SingleOrDefault(s => s.enabled);
				Assert.Contains(now.GetType(), allowed);
				if (now == last) continue;
				if (last != null && last != home)
				{
					// Each finished stint must last at least three quarters of its state's
					// _MaxDuration; for example, a maximum of 4 seconds needs 3. The first stint
					// is timed from the loop's start, and the last unfinished one is not checked.
					float min = (float)last.GetType().GetField("_MaxDuration").GetValue(last) * 0.75f;
					Assert.True(since >= min, last.GetType().Name + " ran " + since + " s");
					++stints;
				}
				last = now;
				since = 0f;
			}
			Assert.True(stints >= 1);
		}

		[Fact]
		public void TheDogHoldsStillWhileTalkedToThenGoesBackToItsMoods()
		{
			AdoptedDog(0, 0);
			// Walking left for 1.3 seconds brings the player from x 0 to the dog at x -4 to talk.
			Play("Home", "hold LeftArrow 1.3\nseconds 0.5\npress Submit\nseconds 0.5");
			CMHeadlinerEp2CompDoggo dog = One<CMHeadlinerEp2CompDoggo>();
			Vector3 at = dog.transform.position;
			string log = Run("seconds 1");
			Assert.True(dog.IsInConvo());
			Assert.True(dog.GetComponent<CMStreetCompAIBrain>().IsState<CMHeadlinerEp2StreetAI_Dog_Conversation>());
			Assert.Equal(at, dog.transform.position);
			log += Run("press Submit\npress Submit\nseconds 2.5");
			Assert.Contains("Say: " + World.Vars._PlayerFirstName + ": Who's a good dog, Rex? Yes, you are.", log);
			// The talk raises the mood from 0 to 1.
			Assert.Equal(1, World.Vars._DogMood);
			Assert.False(dog.GetComponent<CMStreetCompAIBrain>().IsState<CMHeadlinerEp2StreetAI_Dog_Conversation>());
		}

		[Fact]
		public void TheDogLeavesItsTalkStateAsTheTalkEnds()
		{
			AdoptedDog(0, 0);
			Play("Home", "hold LeftArrow 1.3\nseconds 0.5\npress Submit\nseconds 1.5\npress Submit\nseconds 0.5");
			CMHeadlinerEp2CompDoggo dog = One<CMHeadlinerEp2CompDoggo>();
			Assert.True(dog.IsInConvo());
			Input.Press("Submit");
			Host.Script.Frames(1);
			Input.Release("Submit");
			// Waits up to 30 frames for the talk to end.
			for (int i = 0; i < 30 && dog.IsInConvo(); ++i) Host.Script.Frames(1);
			// The talk's end hands the dog back to its brain, which takes its moods on its next update.
			Host.Script.Frames(1);
			Assert.False(dog.GetComponent<CMStreetCompAIBrain>().IsState<CMHeadlinerEp2StreetAI_Dog_Conversation>());
		}

		[Theory]
		[InlineData(1, 0, "The bowl is still full. Rex isn't hungry.", 1, 0, "sfxBowlFull")]
		[InlineData(0, 2, "There you go, Rex. Fresh food.", 3, 1, "sfxBowlRefilled")]
		[InlineData(-2, 0, "The bowl is empty and I'm out of dog food. I should visit the shop.", -2, 0, "sfxBowlEmpty")]
		public void TheBowlIsFullRefilledFromTheDogFoodOrEmpty(int inFeed, int inFood, string inLine, int inFeedAfter, int inFoodAfter, string inSound)
		{
			AdoptedDog(0, inFeed);
			if (inFood > 0) CMShopDataState.Get().Purchase("dog_food0", inFood);
			// Walks left to the bowl at x -8, uses it, and then tries to walk right while still
			// held.
			string log = Play("Home", "hold LeftArrow 2.7\npress Submit\nseconds 0.1\nscreen\nsounds\nhold RightArrow 0.5");
			Assert.Contains("Bubble0/Canvas/Text: " + inLine, log);
			Assert.Contains("sound: " + inSound, log);
			// A full bowl (feed 1) stays as it is. An empty one with food bought goes from 0 to 3
			// and uses one tin, 2 to 1. With no food, it stays at -2.
			Assert.Equal(inFeedAfter, World.Vars._DogFeed);
			Assert.Equal(inFoodAfter, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			// The food in the bowl shows only while feed is above 0.
			Assert.Equal(inFeedAfter > 0, GameObject.Find("DogBowl").transform.Find("Food").gameObject.activeSelf);
			// The player is still left of -9 after holding right for half a second, and walks past
			// -7 once released.
			Assert.True(PlayerX < -9f, "the player is held while using the bowl");
			Run("seconds 1\nhold RightArrow 1");
			Assert.True(PlayerX > -7f);
		}

		[Fact]
		public void TheJukeboxPlaysTheNextSongTheMirrorTalksBackAndTheCouchSeatsThePlayer()
		{
			// The jukebox is at x 4. Each later press plays the next song, and the songs come
			// round again to the first.
			string log = Play("Home", "hold RightArrow 1.3\npress Submit\nsounds\npress Submit\npress Submit\npress Submit\nsounds");
			Assert.Matches(@"sound: sfxJukeboxClick\n(  volume: .*\n)?sound: songSwing\n", log);
			Assert.Matches(@"sound: songSwing\n(.*\n)*sound: songPolka\n(.*\n)*sound: songSwing\n", log.Substring(log.LastIndexOf("> sounds")));

			// Walks on to the mirror at x 8: an opener bubble first, then one of the mirror's
			// lines three seconds later.
			log = Run("hold RightArrow 1.3\npress Submit\nseconds 0.2\nscreen\nseconds 3\nscreen");
			string[] screens = log.Split("scene: ").Skip(1).ToArray();
			Assert.Contains(Lines("D_HOME_MIRROR_OPENERS"), l => screens[0].Contains("Bubble0/Canvas/Text: " + l));
			Assert.Contains(Lines("D_HOME_MIRROR_LINES"), l => screens[1].Contains("Bubble0/Canvas/Text: " + l));

			Run("seconds 2\nhold RightArrow 2.4\nseconds 0.5");
			float x = PlayerX;
			Animator body = CMStreetLogic.PlayerGO.GetComponent<Animator>();
			// The first A comes while the player is still seated, before the minimum time, so the
			// player stays on the couch.
			log = Run("press Submit\nseconds 2.5\npress A\nseconds 1.2\nscreen");
			Assert.True(body.GetCurrentAnimatorStateInfo(0).IsName("SitDownCouch"));
			Assert.True(body.GetBool("IsSitting"), "a key before the minimum time keeps the player seated");
			Assert.Contains(Lines("D_HOME_COUCH_SIT"), l => log.Contains("Bubble0/Canvas/Text: " + l));
			Run("press A\nseconds 3");
			Assert.False(body.GetBool("IsSitting"));
			// Standing up puts the player back at the same x as before sitting.
			Assert.Equal(x, PlayerX, 1);
			log = Run("press Submit\nseconds 3\npress A\nseconds 3\nhold RightArrow 0.5");
			Assert.DoesNotContain("dialogue spawned", log);
			Assert.True(PlayerX > x + 1f, "standing, the player walks again");
		}

		[Fact]
		public void ThePlayerSpeedMultiplierAppliesOnceSoTheWalkIsTheSameBeforeAndAfterTheCouch()
		{
			Globals.sCfg.SetFloat("GAME.PlayerSpeedMul", 2f);
			try
			{
				Play("Home", "hold RightArrow 1");
				// With the multiplier at 2, one second of walking covers 6 units; were it applied
				// a second time after the couch, the walk back would cover 12 instead of 6.
				Assert.Equal(6f, PlayerX, 1);
				Run("seconds 0.2\nhold RightArrow 1.7\npress Submit\nseconds 2.5\npress A\nseconds 1.2\npress A\nseconds 3");
				float x = PlayerX;
				Run("hold LeftArrow 1");
				Assert.Equal(x - 6f, PlayerX, 1);
			}
			finally { Globals.sCfg.Remove("GAME.PlayerSpeedMul"); }
		}

		[Fact]
		public void ThePlayerWalksNoFurtherThanTheStreetsAndTheHomesBounds()
		{
			World.Vars._CurrentDay = 0; // a day's street (a new game's is the intro)
			Play("Street", "hold LeftArrow 8");
			// The street stops the player at x -10 and the home at x 27.
			Assert.Equal(-10f, PlayerX, 1);
			Play("Home", "hold RightArrow 8");
			Assert.Equal(27f, PlayerX, 1);
		}

		[Fact]
		public void TheRadioPlaysAShowOfEntriesThatPassTheirScriptsWithoutRepeatingTheMainOnes()
		{
			World.Vars._Police = 0;
			CMHeadlinerEp2RadioDataProgress used = CMHeadlinerEp2ScenarioProgress.Get().GetComponent<CMHeadlinerEp2RadioDataProgress>();
			// The weather entry is marked as used beforehand, so the show must pick two other main
			// entries.
			used._UsedIDs.Add("radio_main_weather");
			Play("Home", "hold RightArrow 3.2\npress Submit\nseconds 0.5\nscreen");
			string[] show = One<CMHeadlinerEp2HomeRadioController>().GetComponent<CMStreetChatterDialogue>()._Dialogue;
			CMHeadlinerEp2RadioData radio = CMScenarioInfo.Get().GetComponent<CMHeadlinerEp2RadioData>();
			// Skip(1) leaves only the IDs this show added after the entry marked above.
			string[] ids = used._UsedIDs.Skip(1).ToArray();
			Assert.Equal(2, ids.Length);
			Assert.NotEqual(ids[0], ids[1]);
			Assert.DoesNotContain("radio_main_weather", ids);
			string Text(string inID) { return radio._Data.Single(e => e._ID == inID)._Contents.Replace("\r", ""); }
			string[] parts = string.Join("\n", show).Split('\n');
			// The show opens with the two lines of the intro entry.
			Assert.Equal(Text("radio_intro0").Split('\n'), parts.Take(2));
			Assert.Contains(Text(ids[0]), string.Join("\n", show));
			Assert.Contains(Text(ids[1]), string.Join("\n", show));
			// The show ends with one of the ending entries.
			Assert.Contains(radio._DataByType["ending"], e => string.Join("\n", show).EndsWith(e._Contents));
			Assert.Contains("RadioShow(Clone)/Bubble/Canvas/Text: Good evening, this is City Radio.", _Log.ToString());
		}

		[Fact]
		public void TheRadioPicksOnlyEntriesOfTheDayAndRequirementNotYetUsedAndNothingWhenAllAreUsed()
		{
			CMHeadlinerEp2RadioData radio = CMScenarioInfo.Get().GetComponent<CMHeadlinerEp2RadioData>();
			// With these four marked as used, only police and bridge main entries remain; the day
			// and the police value decide which of them pass.
			string[] always = { "radio_main_weather", "radio_main_traffic", "radio_main_music", "radio_main_market" };
			foreach (int day in new[] { 0, 1 })
			{
				World.Vars._CurrentDay = day;
				World.Vars._Police = 1;
				var used = new System.Collections.Generic.List<string>(always);
				string id = radio.GetRandomEntryOfType("main", used)._ID;
				// On day 0 with police 1, only the police entry passes. On day 1, any of three may
				// come.
				Assert.Equal(day == 0 ? "radio_main_police" : id, id);
				if (day == 1) Assert.Contains(id, new[] { "radio_main_police", "radio_main_bridge_closed", "radio_main_bridge_open" });
				// The picked ID is appended to the list passed in.
				Assert.Equal(5, used.Count);
				Assert.Equal(id, used[4]);
			}
			World.Vars._CurrentDay = 0;
			World.Vars._Police = 0;
			var all = new System.Collections.Generic.List<string>(always);
			// With police 0 the low-police entry is the only one left; after it, every entry is
			// used, so the call gives null and logs the count.
			Assert.Equal("radio_main_police_low", radio.GetRandomEntryOfType("main", all)._ID);
			Assert.Null(radio.GetRandomEntryOfType("main", all));
			Assert.Contains("failed to get entry of type main, 5 IDs used up", _Log.ToString());
			// A null list is accepted and counts as nothing used.
			Assert.Equal("radio_intro0", radio.GetRandomEntryOfType("intro", null)._ID);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheWallTakesThePickedColourOnlyWithThePaintBoughtAndCancelClosesThePainter(bool inPaint)
		{
			if (inPaint) CMShopDataState.Get().Purchase("wall_paint0");
			// A click on the painter's icon opens it in pointer mode; Submit later opens it in
			// controller mode.
			string log = Play("Home", "hold RightArrow 4.8\nclick izWallPainter/OuterIcon\nseconds 1");
			Material wall = One<CMHeadlinerEp2HomeWallPainterController>()._MaterialToChange;
			Color standard = wall.GetColor("_Color");
			Assert.NotNull(GameObject.Find("uiWallPainter(Clone)/PointerMode"));
			Assert.Null(GameObject.Find("uiWallPainter(Clone)/ControllerMode"));
			log += Run("set uiWallPainter(Clone)/PointerMode/ColorPicker #3498db\npress Cancel\nseconds 1");
			ColorUtility.TryParseHtmlString("#3498db", out Color blue);
			// The var takes the picked colour either way; the wall's material changes only if the
			// paint was bought.
			Assert.Equal(blue, World.Vars._HomeWallColor);
			Assert.Equal(inPaint ? blue : standard, wall.GetColor("_Color"));
			Assert.Contains(inPaint ? "[CUSTOM]" : "[STANDARD]", log.Substring(log.LastIndexOf("Color changed to")));
			Assert.Null(GameObject.Find("uiWallPainter(Clone)"));

			Run("press Submit\nseconds 1");
			Assert.NotNull(GameObject.Find("uiWallPainter(Clone)/ControllerMode"));
			Assert.Null(GameObject.Find("uiWallPainter(Clone)/PointerMode"));
			// In controller mode, one RightArrow moves to the next colour, and Submit applies it
			// and closes the painter.
			Run("press RightArrow\npress Submit\nseconds 1");
			ColorUtility.TryParseHtmlString("#2ecc71", out Color second);
			Assert.Equal(second, World.Vars._HomeWallColor);
			Assert.Equal(inPaint ? second : standard, wall.GetColor("_Color"));
			Assert.Null(GameObject.Find("uiWallPainter(Clone)"));
		}

		[Fact]
		public void TheRadioAndTheTextTableComeFromTheirBundledFilesWhenTheirAddressIsUnreachable()
		{
			// The live text table is set aside and put back after the check, so the other tests
			// keep using it.
			CTextTable live = CTextTable.sInstance;
			CTextTable.sInstance = null;
			GameObject data = new GameObject("Data");
			CTextTable table = data.AddComponent<CTextTable>();
			table._SourceCSVURL = "http://texts.invalid/text_table.csv";
			table._SourceAsset = Host.Scenes.Data("text_table.csv");
			CMHeadlinerEp2RadioData radio = data.AddComponent<CMHeadlinerEp2RadioData>();
			radio._SourceCSVURL = "http://radio.invalid/radio.csv";
			radio._SourceAsset = Host.Scenes.Data("radio.csv");
			// The unreachable .invalid addresses make both loaders fall back to their bundled
			// files within these five steps.
			for (int i = 0; i < 5; ++i) Engine.Step(1f / 30f);
			string days = CTextTable.GetNoError("T_DAYSTART_DAYS");
			UnityEngine.Object.DestroyImmediate(data);
			CTextTable.sInstance = live;
			Assert.StartsWith("Monday", days);
			Assert.Contains(radio._Data, e => e._ID == "radio_intro0");
		}
	}
}
