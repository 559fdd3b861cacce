/*
 * Runs the street from a new game in the out-of-process host, by script, and checks the log. The
 * tests cover walking and running speeds, mouse steering, zones firing once, the pause menu and
 * the sliders it saves, the HUD hiding, the end of a later day's street, the avatar chosen at
 * creation, and the tutorial. Screens cuts the log at each "scene: " dump, so screens[i] holds the
 * i-th screen command's output and whatever follows it up to the next one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The street from a new game: MainMenu → GameLoader → Street, the player at x 0, the zones at
	/// x 10 (the neighbour's conversation), 20 (the notice board) and 30 (the doorbell), the end at x 45.</summary>
	public class StreetTests
	{
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\n";
		const string Greeting = "Say: Neighbour: Morning. Off to work?";
		const string Notice = "NoticeBoard/txtNotice: Lost: a brown dog.";
		const string Hud = "uiGameHUD/btnPause/Text: Pause";
		const string Paused = "uiPauseMenu(Clone)/Main/txtTitle: Paused";
		// Past the first zone's conversation: its two lines, then the flowchart's fade-out.
		const string EndConvo = "press Submit\\npress Submit\\nseconds 1.5\\n";

		/// <summary>
		/// Skip(1) drops the text before the first dump.
		/// </summary>
		static string[] Screens(string log) { return log.Split("scene: ").Skip(1).ToArray(); }

		[Fact]
		public void ArrowsWalkThenRunTheMouseSteersAndAConversationHoldsThePlayer()
		{
			// Only a run reaches the notice board (x 20) in 4.8 s: walking alone makes 14.4.
			string log = new HostRun().Run(ToStreet + "hold RightArrow 4.8\\npress Submit\\nscreen\\n");
			// The notice text appears only if Submit was pressed inside the notice board's zone.
			Assert.Contains(Notice, log);

			// The mouse right of the screen's middle, held, walks into the neighbour's zone; the arrows
			// held through the conversation don't move the player, so 2.8 s more reach the notice board.
			log = new HostRun().Run(ToStreet + "click izNoticeBoard/OuterIcon\\nhold Mouse0 2.8\\npress Submit\\nseconds 1\\n"
				+ "hold RightArrow 3\\n" + EndConvo + "hold RightArrow 2.8\\npress Submit\\nscreen\\n");
			Assert.Contains(Greeting, log);
			Assert.Contains(Notice, log);
		}

		[Fact]
		public void ZonesSpawnTheirConversationEnableTheirObjectOrCallTheirEventOnceThenGo()
		{
			string log = new HostRun().Run(ToStreet + "hold RightArrow 2.8\\nclick izNeighbour/OuterIcon\\nseconds 1\\nscreen\\n" + EndConvo
				+ "press Submit\\nseconds 1\\nhold RightArrow 2.8\\npress Submit\\nhold RightArrow 2.7\\npress Submit\\nseconds 1\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains("convoNeighbour(Clone)/SayDialog/txtStory: Morning. Off to work?", screens[0]);
			// The greeting appears just once, even though Submit is pressed again after the
			// conversation, so the zone fired only once.
			Assert.Single(Regex.Matches(log, Regex.Escape(Greeting)));
			Assert.Contains("Say: Neighbour: Mind the police on the corner.", log);
			// On the second screen the spawned conversation is gone, while the notice board's
			// object and the doorbell's text are both showing.
			Assert.DoesNotContain("convoNeighbour", screens[1]);
			Assert.Contains(Notice, screens[1]);
			Assert.Contains("Door/txtDoor: Ding dong. Nobody answers.", screens[1]);
		}

		[Fact]
		public void PauseMenuSavesTheSlidersOnResumeAndQuitAsksBeforeTheMainMenu()
		{
			const string Menu = "uiPauseMenu(Clone)/";
			HostRun host = new HostRun();
			string log = host.Run(ToStreet + "press Pause\\nseconds 1.5\\nscreen\\n"
				+ "set " + Menu + "Main/sldMusicVolume 0.4\\nset " + Menu + "Main/sldSfxVolume 0.25\\nset " + Menu + "Main/sldSpeechBubbleSpeed 2\\n"
				+ "click " + Menu + "Main/btnResume\\nseconds 1.5\\nscreen\\n"
				+ "press Pause\\nseconds 1.5\\nclick " + Menu + "Main/btnQuit\\nscreen\\nclick " + Menu + "QuitConfirm/btnNo\\nscreen\\n"
				+ "click " + Menu + "Main/btnQuit\\nclick " + Menu + "QuitConfirm/btnYes\\nseconds 1\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains(Paused, screens[0]);
			// The confirm dialog is hidden until Quit is pressed.
			Assert.DoesNotContain("QuitConfirm/Text", screens[0]);
			Assert.DoesNotContain(Paused, screens[1]);
			// The sliders are saved into the host's own folder, not beside the tests.
			string config = File.ReadAllText(Path.Combine(host.Dir, "config.cfg"));
			Assert.Matches(@"MusicVolume = 0\.4\b", config);
			Assert.Matches(@"SfxVolume = 0\.25\b", config);
			Assert.Matches(@"SpeechBubbleSpeed = 2\b", config);
			Assert.Contains("QuitConfirm/Text: Quit to the main menu?", screens[2]);
			Assert.DoesNotContain("QuitConfirm/Text", screens[3]);
			// The last screen's dump starts with the MainMenu scene.
			Assert.StartsWith("MainMenu", screens[4]);
		}

		[Fact]
		public void HudHidesDuringThePauseMenuAndAConversationWhichAlsoRefusesPause()
		{
			string log = new HostRun().Run(ToStreet + "screen\\nclick uiGameHUD/btnPause\\nseconds 1.5\\nscreen\\n"
				+ "click uiPauseMenu(Clone)/Main/btnResume\\nseconds 1.5\\nscreen\\n"
				+ "click izNoticeBoard/OuterIcon\\nhold Mouse0 2.8\\nclick izNeighbour/OuterIcon\\nseconds 1\\npress Pause\\nseconds 1\\nscreen\\n"
				+ "press Mouse0\\npress Mouse0\\nseconds 1.5\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains(Hud, screens[0]);
			Assert.DoesNotContain(Hud, screens[1]);
			Assert.Contains(Paused, screens[1]);
			Assert.Contains(Hud, screens[2]);
			Assert.Contains("txtStory: Morning. Off to work?", screens[3]);
			Assert.DoesNotContain(Hud, screens[3]);
			// During the conversation a Pause press opens no menu.
			Assert.DoesNotContain(Paused, screens[3]);
			Assert.Contains(Hud, screens[4]);
		}

		[Fact]
		public void ReachingTheEndFadesOutToTheNextScene()
		{
			// A new game's end is the intro's (StreetNpcTests); a later day's is the street's own.
			HostRun host = new HostRun();
			// A save is written first so that ToDayStreet's Continue button has a game to load.
			MainMenuTests.Save(Path.Combine(host.Dir, "persistent"), "Bob", 3, 10);
			string log = host.Run(StreetNpcTests.ToDayStreet + "hold D 11\\nseconds 1\\nscreen\\n");
			// The lazy (.*\n)*? matches up to the first Home load after the end message.
			Assert.Matches(@"Street End reached!\n(.*\n)*?.*Loading Scene: Home", log);
			Assert.Contains("Host: scene Home is active", log);
		}

		[Theory]
		[InlineData("btnModelRight btnModelRight btnTextureLeft", 2, 2)]
		[InlineData("btnModelLeft btnTextureRight", 3, 1)]
		public void TheAvatarChosenAtPlayerCreationIsThePlayerInTheStreetAndAtHome(string inArrows, int inModel, int inOutfit)
		{
			// Without the intro, a new game starts at player creation.
			HostRun host = new HostRun("[GAME]\nSkipGameIntro = 1\n");
			host.Run(ToStreet + "type uiPlayerCreate/txtFirstName Ann\\ntype uiPlayerCreate/txtLastName Lee\\n"
				+ string.Concat(inArrows.Split(' ').Select(a => "click uiPlayerCreate/Avatar/" + a + "\\n")) + "click uiPlayerCreate/Form/btnStart\\nseconds 2\\n");
			string looks = string.Concat(Enumerable.Range(0, 4).Select(i => "look Player/Model" + i + "\\n"));
			// The same four looks run on the street and again after walking 11 s to Home.
			string log = host.Run(StreetNpcTests.ToDayStreet + looks + "hold D 11\\nseconds 1\\n" + looks);
			string[] scenes = log.Split("Host: scene Home is active");
			// Exactly one Home activation splits the log in two: the street's looks and Home's
			// looks.
			Assert.Equal(2, scenes.Length);
			foreach (string scene in scenes)
				for (int i = 0; i < 4; ++i)
					Assert.Matches("look Player/Model" + i + (i == inModel ? ": at .* shows Outfit" + inOutfit + " " : ": not there"), scene);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void TutorialSaysMoveThenUseTheIconInAZoneThenGoes()
		{
			const string Move = "uiStreetTutorial/tplText(Clone)/Text: Click anywehre or press [LEFT] [RIGHT] arrows to move.";
			const string Icon = "uiStreetTutorial/tplTextOnObject(Clone)/Text: Click on the pop-up Icons to interact.";
			string log = new HostRun().Run(ToStreet + "screen\\nhold RightArrow 2.8\\nseconds 4\\nscreen\\npress Submit\\nseconds 1\\n" + EndConvo + "seconds 2\\nscreen\\n");
			string[] screens = Screens(log);
			Assert.Contains(Move, screens[0]);
			// The move hint has gone once the player has walked, and the icon hint shows in the
			// zone.
			Assert.DoesNotContain(Move, screens[1]);
			Assert.Contains(Icon, screens[1]);
			// After the conversation the whole tutorial UI is gone.
			Assert.DoesNotContain("uiStreetTutorial", screens[2]);
		}
	}
}
