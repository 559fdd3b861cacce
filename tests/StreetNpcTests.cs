// The street's people and scripted scenes through the host: a new game's street (day -1, the intro), and
// saved games on the days the scenes show, reached through the boss's office. NPC brains log their state
// changes ("Transition State from A to B IN [brain] path"), the scene's music controller the sounds it plays.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using HeadlinerEp2;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test runs the host on a script of commands, separated by backslash-n written doubled in
	/// the source so the script holds them literally, and then searches the returned log. The log
	/// is checked for brain transitions, look positions, bubble texts and sound lines.
	/// </summary>
	public class StreetNpcTests
	{
		/// <summary>
		/// Waits out the main menu, clicks load-or-start and waits 3 seconds. On a new game this
		/// lands on the intro street, day -1.
		/// </summary>
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\n";
		// From a save, through the boss's office, turning down his offer, to the street.
		internal const string ToDayStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\npress Submit\\npress Submit\\npress Submit\\npress Submit\\n"
			+ "click FungusStage(Clone)/MenuDialog/ButtonPanel/Option2\\nframes 2\\npress Submit\\nseconds 3\\n";
		// Home (where the street's end leads) from its door to the bed, which goes on to DayAdvance.
		internal const string ToBed = "hold RightArrow 5.3\\npress Submit\\n";

		/// <summary>A saved game on the day, its vars set as given, played to the street and on by the script.</summary>
		static string OnDay(int inDay, Action<CMHeadlinerEp2ScenarioVars> inVars, string inScript, string inConfig = null)
		{
			// A null inConfig leaves the host on its defaults; a given one is passed to the host,
			// such as the [STREET] overrides used below.
			HostRun host = new HostRun(inConfig);
			// The save is made in this test process but under the host's own folder, so the host's
			// Continue button later finds it.
			World.NewGame(Path.Combine(host.Dir, "persistent"));
			// The day decides which StreetScenes/_CurrentDay==N branch the tests look into.
			World.Vars._CurrentDay = inDay;
			World.Vars._Money = 10;
			// Runs after the defaults so a test can override them; several tests pass null, which
			// ?.Invoke skips.
			inVars?.Invoke(World.Vars);
			// Saving must come after every var change, since the host sees only what is on disk.
			World.SaveGameMan().SaveGame();
			// Every script therefore starts with the player already standing on that day's street.
			return host.Run(ToDayStreet + inScript);
		}

		static string Change(string inFrom, string inTo, string inPath)
		{
			// For example, Change("Idle", "Dead", "X/Roomp") gives "Transition State from
			// Headliner.AI.CMStreetAI_Idle to Headliner.AI.CMStreetAI_Dead IN
			// [Headliner.AI.CMStreetCompAIBrain] X/Roomp". First states logged from NULL have no
			// prefix to add, so those tests write the line out in full.
			return "Transition State from Headliner.AI.CMStreetAI_" + inFrom + " to Headliner.AI.CMStreetAI_" + inTo + " IN [Headliner.AI.CMStreetCompAIBrain] " + inPath;
		}

		/// <summary>Where the nth look at the object saw it: x, y, z.</summary>
		static float[] At(string inLog, string inPath, int inNth = 0)
		{
			// Matches every "look path: at (...)" line in log order and takes the inNth. An index
			// past the count throws and fails the test. Regex.Escape keeps characters such as the
			// parentheses in "(Clone)" literal.
			Match m = Regex.Matches(inLog, "look " + Regex.Escape(inPath) + @": at \(([^)]+)\)")[inNth];
			// Splits on comma-space and parses with the invariant culture, so "(20.0, 8.0, 4.0)"
			// gives {20, 8, 4} on any machine locale.
			return m.Groups[1].Value.Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		}

		static float X(string inLog, string inPath, int inNth = 0) { return At(inLog, inPath, inNth)[0]; }

		[Fact]
		public void PeopleIdleWalkWanderFollowAndPukeByTheirStatesAndOneFarOffSleepsTillThePlayerComes()
		{
			const string Far = "StreetPeople/NPC_FarWanderer";
			// The far wanderer is looked at 2 s and 5 s after arrival, before the player moves,
			// and again after a 7 s walk and 8 s more. The follower is looked at twice, 2 s apart,
			// with the player's look right after the second.
			string log = new HostRun().Run(ToStreet + "seconds 2\\nlook " + Far + "\\nseconds 3\\nlook " + Far
				+ "\\nhold RightArrow 7\\nlook StreetPeople/NPC_Follower\\nseconds 2\\nlook StreetPeople/NPC_Follower\\nlook Player\\nseconds 6\\nlook " + Far + "\\n");
			Assert.Contains("Transition State from NULL to Headliner.AI.CMStreetAI_Idle IN [Headliner.AI.CMStreetCompAIBrain] StreetPeople/NPC_Idler", log);
			Assert.Contains("Transition State from NULL to Headliner.AI.CMStreetAI_IdleCustomAnim IN [Headliner.AI.CMStreetCompAIBrain] StreetPeople/NPC_Smoker", log);
			Assert.Contains(Change("WalkInDirection", "Wander", "StreetPeople/NPC_Walker"), log);
			Assert.Contains(Change("Puke", "Idle", "StreetPeople/NPC_Drunk"), log);
			// The same x on the first two looks shows it stayed put while the player stood at the
			// start.
			Assert.Equal(X(log, Far, 0), X(log, Far, 1));
			// A new x on the third look shows the player's approach set it moving.
			Assert.NotEqual(X(log, Far, 1), X(log, Far, 2));
			// Within 3 units of the player means the follower kept up through the walk.
			Assert.True(Math.Abs(X(log, "Player") - X(log, "StreetPeople/NPC_Follower", 1)) < 3f);
		}

		[Fact]
		public void AThugFightsAPasserByWhenThePlayerIsNearHitsHurtAndTheLastKillsWithBarksInBubblesThatFollowAboveTheirHeads()
		{
			const string Day = "StreetScenes/_CurrentDay==4/";
			// Without the street's chatters and encounters, whose bubbles are named alike.
			string log = OnDay(4, null, "look StreetGameIntro\\nseconds 1\\nhold RightArrow 3\\nseconds 1\\nscreen\\nlook Bubble0\\nlook Bubble0/Canvas\\nlook " + Day + "NPC_Thug\\nseconds 8\\n",
				"[STREET]\nChattersEnable = 0\nEncountersEnable = 0\n");
			// A saved day's street has no intro object, unlike the new-game street of the last
			// test.
			Assert.Contains("look StreetGameIntro: not there", log);
			Assert.Contains(Change("Idle", "AttackMelee", Day + "NPC_Thug"), log);
			Assert.Contains(Change("Wander", "AttackMelee", Day + "NPC_Victim"), log);
			Assert.Matches(@"Bubble0/Canvas/Text: (You asked for it!|Come here!)", log);
			Assert.True(Math.Abs(X(log, "Bubble0") - X(log, Day + "NPC_Thug")) <= 1.6f); // 1.5 to its side, as printed to 0.1
			Assert.True(At(log, "Bubble0/Canvas")[1] > At(log, Day + "NPC_Thug")[1] + 2f); // above its head
			// The pattern spans lines: a punch sound and, on some later line, a pain sound, so it
			// checks their order but not that they are adjacent.
			Assert.Matches(@"PlaySfx: sfx_punch at .*\n(.*\n)*.*PlaySfx: sfx_pain", log);
			Assert.Contains("to Headliner.AI.CMStreetAI_Dead IN [Headliner.AI.CMStreetCompAIBrain] " + Day + "NPC_Victim", log);
			Assert.Contains("PlaySfx: sfx_die", log);
			// Only the victim dies; the thug's brain never logs Dead.
			Assert.DoesNotContain("CMStreetAI_Dead IN [Headliner.AI.CMStreetCompAIBrain] " + Day + "NPC_Thug", log);
		}
			[Fact]
		public void AMolotovThrowIsACrimeThePoliceInvestigateADroneShootsTheThrowerAndTheFireBurnsOut()
		{
			const string Day = "StreetScenes/_CurrentDay==6/";
			// The player stops short of the bar (x 22 to 26), whose way out brings the street's own music back.
			string log = OnDay(6, null, "hold RightArrow 5\\nseconds 3.5\\nsounds\\nseconds 12\\nsounds\\n");
			Assert.Contains(Change("CS_ThrowMolotovAtSomething", "Throw", Day + "NPC_Thrower"), log);
			Assert.Contains("Street Crime Commited by NPC_Thrower", log);
			Assert.Contains(Change("Idle", "CS_Investigate", Day + "StreetNPC_Cop"), log);
			Assert.Contains(Change("Idle", "AttackRanged_Drone", Day + "StreetNPC_Drone"), log);
			// The shot sound must come before the thrower's Dead line.
			Assert.Matches(@"PlaySfx: sfx_shoot(.*\n)*.*CMStreetAI_Dead IN \[Headliner.AI.CMStreetCompAIBrain\] " + Regex.Escape(Day) + "NPC_Thrower", log);
			// The explosion at x 33.0 must be followed on the very next line by a panic at the
			// same x. With no config override the panic lasts 15 s.
			Assert.Matches(@"PlaySfx: sfxMolotovExplode at \(33\.0.*\n.*Street Panic Started at: \(33\.0, .*\) for 15s", log);
			// Dropping the text before the first "> sounds" leaves one chunk per listing: [0] at
			// 8.5 s after arrival (5 + 3.5) and [1] 12 s later.
			string[] sounds = log.Split("> sounds").Skip(1).ToArray();
			Assert.Contains("sound: musCrime", sounds[0]);
			Assert.Contains("sound: sfxFireLoop", sounds[0]);
			// By the second listing the fire loop has stopped, so the fire has burnt out.
			Assert.DoesNotContain("sound: sfxFireLoop", sounds[1]);
		}

		[Fact]
		public void RoompSpeaksWithTheCarsStoppedIsShotAndTheCrowdScreamsAndFleesForThePanicsDurationWhileThePoliceCome()
		{
			const string Cs = "StreetScenes/_CurrentDay==7/CS_RoompSpeech/";
			string log = OnDay(7, null, "hold RightArrow 3\\nseconds 1\\nscreen\\nsounds\\nseconds 6\\nlook " + Cs + "Listener3\\nseconds 1\\nlook " + Cs + "Listener3\\nseconds 4\\n",
				"[STREET]\nPanicDuration = 4\n");
			Assert.Contains("Timeline: CS_RoompSpeech plays", log);
			Assert.Contains("Bubble0/Canvas/Text: My fellow citizens!", log);
			Assert.DoesNotContain("sound: CarEngine", log); // the scene stops the street's cars
			Assert.Contains(Change("Idle", "Dead", Cs + "Roomp"), log);
			// The 4 s comes from the config here, against the 15 s default seen in the Molotov
			// test.
			Assert.Contains("Street Panic Started at: (20.0, 0.0, 5.0) for 4s", log);
			Assert.Contains("Street Summoning Police at: (20.0, 0.0, 5.0)", log);
			Assert.Contains(Change("Idle", "CS_Investigate", Cs + "StreetNPC_Cop"), log);
			Assert.Contains(Change("Idle", "Panic", Cs + "Listener3"), log);
			// Looks 1 s apart show Listener3 moving to larger x while it panics.
			Assert.True(X(log, Cs + "Listener3", 1) > X(log, Cs + "Listener3", 0));
			Assert.Contains("PlaySfx: sfx_scream at", log);
			// Once the 4 s panic ends, the listener drops back to Idle.
			Assert.Contains(Change("Panic", "Idle", Cs + "Listener3"), log);
		}

		[Fact]
		public void TheMuggersAreStoppedByThePoliceWhenThePoliceVarIsHighElseThePlayerIsMuggedToDeathAndGoesBackToTheMenu()
		{
			const string Cs = "StreetScenes/_CurrentDay==5/CS_PlayerMugging/";
			// Cop0 is looked at first so that the log records whether it exists at all.
			const string Script = "look " + Cs + "Cop0\\nhold RightArrow 3\\nseconds 1\\nscreen\\nseconds 4\\n";
			string log = OnDay(5, v => v._Police = 1, Script);
			Assert.Contains("Timeline: CS_PlayerMugging plays", log);
			Assert.Contains(Change("Idle", "AttackMelee", Cs + "Cop0"), log);
			Assert.Contains(Change("Idle", "AttackMelee", Cs + "Mugger0"), log);
			Assert.Contains("Bubble0/Canvas/Text: Police! Let them go!", log);
			Assert.Contains("Bubble0/Canvas/Text: Cops! Run!", log);
			Assert.Contains(Change("AttackMelee", "Dead", Cs + "Mugger0"), log);
			// With the police there, the death scene never loads.
			Assert.DoesNotContain("PlayerMuggedToDeath", log);

			// Here the death screen's menu button is clicked and then Continue, so the run shows
			// what follows the death.
			log = OnDay(5, v => v._Police = 0, Script + "seconds 1\\nscreen\\nclick uiPlayerMuggedToDeath/btnMainMenu\\nseconds 8\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 3\\n");
			// With _Police at 0 the cop is absent from the scene entirely.
			Assert.Contains("look " + Cs + "Cop0: not there", log);
			Assert.Contains("PlaySfx: sfxMugging", log);
			Assert.Contains(Change("Idle", "IdleCustomAnim", Cs + "Mugger0"), log);
			Assert.Contains("Host: scene PlayerMuggedToDeath is active", log);
			Assert.Contains("uiPlayerMuggedToDeath/txtDeath: You were mugged to death", log);
			// Searching from the death text on skips the run's first MainMenu activation. What
			// must follow is the menu, and then a game load on day 5.
			Assert.Matches(@"Host: scene MainMenu is active\n(.*\n)*.*Loading Game .* Day 5", log.Substring(log.IndexOf("txtDeath")));
		}

		[Fact]
		public void EviesAttackerIsFoughtByAPolicemanOnlyWhenThePoliceVarBringsOne()
		{
			const string Cs = "StreetScenes/_CurrentDay==9/CS_EvieAttacked/";
			const string Script = "hold RightArrow 3\\nseconds 4\\n";
			string log = OnDay(9, v => v._Police = 1, Script);
			Assert.Contains("Timeline: CS_EvieAttacked plays", log);
			// The cop's path sits under a _Police>=1 branch, which exists only when the var is at
			// least 1.
			Assert.Contains(Change("Idle", "AttackMelee", Cs + "CopIfPolice/_Police>=1/EvieCop"), log);
			Assert.Contains(Change("AttackMelee", "Dead", Cs + "EvieAttacker"), log);

			log = OnDay(9, v => v._Police = 0, Script);
			Assert.Contains("Timeline: CS_EvieAttacked plays", log);
			// The cop's name appears nowhere in this run's log.
			Assert.DoesNotContain("EvieCop", log);
			// After the scene starts, nothing at all is logged under the attacker's path, not even
			// a state change.
			Assert.DoesNotContain(Cs + "EvieAttacker", log.Substring(log.IndexOf("Timeline: CS_EvieAttacked plays")));
		}

		[Fact]
		public void TheDroneDivesAtThePlayerAndBlowsUpWhereItHitsTheStreet()
		{
			string log = OnDay(11, null, "hold RightArrow 3\\nseconds 3\\n");
			// The pattern allows x from 13.0 to 14.9, y from -0.9 to 0.9 and z exactly 0.0, which
			// is near where the 3 s walk leaves the player.
			Assert.Matches(@"Timeline: CS_DroneAttack plays\n(.*\n)*.*PlaySfx: sfxDroneExplosion at \(1[34]\.\d, -?0\.\d, 0\.0\)", log);
			// The panic starts at the same coarse spot, after the explosion.
			Assert.Matches(@"sfxDroneExplosion(.*\n)*.*Street Panic Started at: \(1[34]\.\d, -?0\.\d, 0\.0\)", log);
		}

		[Fact]
		public void TheBrotherPausesThenFallsForwardOffTheRoofToTheStreetOnlyInTheSuicideEndingElseBackOntoTheRoof()
		{
			const string Script = "look StreetScenes/_CurrentDay==12/Brother\\nhold RightArrow 3\\nseconds 6\\nlook StreetScenes/_CurrentDay==12/Brother\\n";
			const string Brother = "StreetScenes/_CurrentDay==12/Brother";
			string log = OnDay(12, v => v._BroEnding = CMHeadlinerEp2ScenarioVars.EBroEnding.Suicide, Script);
			// Exact floats as parsed from the printed text: before the walk the brother stands at
			// (20, 8, 4).
			Assert.Equal(new[] { 20f, 8f, 4f }, At(log, Brother, 0));
			Assert.True(X(log, Brother, 1) < 15f);
			// y 0 at x below 15 means he landed on the street, forward of the roof spot.
			Assert.Equal(0f, At(log, Brother, 1)[1]);

			log = OnDay(12, v => v._BroEnding = CMHeadlinerEp2ScenarioVars.EBroEnding.SuicideFailed, Script);
			// In the failed ending the second look matches the first one exactly, so he ended up
			// back on the roof.
			Assert.Equal(new[] { 20f, 8f, 4f }, At(log, Brother, 1));
		}

		[Fact]
		public void OnANewGameTheIntroGathersACrowdAtTheEndThenStaticAndBlackBeforePlayerCreation()
		{
			// Ten seconds of walking take the player to the intro's end, and 8 s more cover the
			// static, the black and the scene change.
			string log = new HostRun().Run(ToStreet + "look EndTrigger\\nhold RightArrow 10\\nseconds 3\\nscreen\\nsounds\\nseconds 8\\n");
			// The intro street has no EndTrigger, so the street's own end message never appears.
			Assert.Contains("look EndTrigger: not there", log);
			Assert.Contains("sound: musIntro", log);
			Assert.Matches(@"Bubble0/Canvas/Text: (Is that the new one\?|Look, it's them!|Who do they think they are\?|Don't let them get away\.)", log);
			Assert.Contains("sound: sfxStatic", log);
			// The order is fixed: the sting sound, then the load of PlayerCreate, then that scene
			// becoming active.
			Assert.Matches(@"PlaySfx: sfxDunDun(.*\n)*.*Loading Next Scene: PlayerCreate\n(.*\n)*Host: scene PlayerCreate is active", log);
			Assert.DoesNotContain("Street End reached!", log);
		}
	}
}
