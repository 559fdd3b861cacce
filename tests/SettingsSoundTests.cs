/*
 * Runs the game through HostRun with input commands joined by literal backslash-n sequences, then
 * checks the log and the config file the run leaves in the host's directory. A second Run on the
 * same HostRun starts again from that directory, which is how the tests see settings survive to
 * the next run. Screens cuts the log into the dumps that follow each "scene: " marker, and Config
 * reads config.cfg back.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The settings and the sound from the start: the main menu's Settings panel (language, graphics,
	/// audio), the menus' sounds and rumble, the street's music, ambiance and effects, the camera by config.</summary>
	public class SettingsSoundTests
	{
		/// <summary>
		/// Sixteen seconds bring the main menu up before Settings is clicked, and one more second
		/// lets the panel open.
		/// </summary>
		const string ToSettings = "seconds 16\\nclick uiMainMenu/Panels/Main/btnSettings\\nseconds 1\\n";
		const string G = "uiMainMenu/Panels/Settings/Graphics/";
		const string A = "uiMainMenu/Panels/Settings/Audio/";
		const string Back = "click uiMainMenu/Panels/Settings/btnBack\\n";

		/// <summary>
		/// The text before the first marker is skipped, so element 0 is the first screen dump.
		/// </summary>
		static string[] Screens(string log) { return log.Split("scene: ").Skip(1).ToArray(); }
		static string Config(HostRun host) { return File.ReadAllText(Path.Combine(host.Dir, "config.cfg")); }

		[Fact]
		public void GraphicsSelectorsStepTheirValuesApplySetsTheResolutionAndTheNextRunStartsWithThem()
		{
			HostRun host = new HostRun();
			// Two steps right take the preset from Low to High; then one texture step left gives
			// Half and makes the preset Custom, one resolution step left gives 1600x900,
			// fullscreen goes off, and Apply is clicked.
			string log = host.Run(ToSettings + "screen\\n"
				+ "click " + G + "QualityPreset/btnRight\\nclick " + G + "QualityPreset/btnRight\\nscreen\\n"
				+ "click " + G + "TextureQuality/btnLeft\\nclick " + G + "Resolution/btnLeft\\nclick " + G + "Fullscreen/btnRight\\nclick " + G + "btnApply\\nscreen\\n" + Back);
			string[] screens = Screens(log);
			Assert.Contains(G + "QualityPreset/txtValue: Low", screens[0]);
			Assert.Contains(G + "ShadowsQuality/txtValue: Medium", screens[0]);
			Assert.Contains(G + "Resolution/txtValue: 1920x1080", screens[0]);
			Assert.Contains(G + "QualityPreset/txtValue: High", screens[1]);
			Assert.Contains(G + "ShadowsQuality/txtValue: High", screens[1]);
			Assert.Contains(G + "PostProcAntiAliasing/txtValue: Temporal", screens[1]);
			Assert.Contains(G + "QualityPreset/txtValue: Custom", screens[2]);
			Assert.Contains(G + "TextureQuality/txtValue: Half", screens[2]);
			Assert.Contains(G + "Fullscreen/txtValue: Off", screens[2]);
			// Apply passes the chosen resolution and window mode on to Screen.SetResolution.
			Assert.Contains("Screen.SetResolution: 1600 x 900, windowed", log);
			Assert.DoesNotContain("Exception", log);
			// The saved values are Preset -1 for Custom, Texture 1 for Half, ShadowQuality 2 for
			// the High the preset set, ResolutionIndex 2 for 1600x900, and Fullscreen false.
			Assert.Matches(@"Preset = -1\nTexture = 1\n(.*\n)*ShadowQuality = 2\nResolutionIndex = 2\nFullscreen = false", Config(host));

			// The next run opens Settings with every saved field back in place.
			log = host.Run(ToSettings + "screen\\n");
			Assert.Contains(G + "QualityPreset/txtValue: Custom", log);
			Assert.Contains(G + "TextureQuality/txtValue: Half", log);
			Assert.Contains(G + "ShadowsQuality/txtValue: High", log);
			Assert.Contains(G + "Resolution/txtValue: 1600x900", log);
			Assert.Contains(G + "Fullscreen/txtValue: Off", log);
		}

		[Fact]
		public void AudioSlidersSetTheVolumesTheSoundsFollowAndTheConfigKeepsThem()
		{
			HostRun host = new HostRun();
			// The VSync click plays a UI press sound, so the 0.25 effects volume can be seen on
			// it.
			string log = host.Run(ToSettings + "set " + A + "sldGlobalVolume 0.8\\nset " + A + "sldMusicVolume 0.5\\nset " + A + "sldSfxVolume 0.25\\n"
				+ "click " + G + "VSync/btnRight\\nsounds\\n" + Back);
			// The bare volume line is the global level; the menu theme takes the music volume,
			// while its ambiance and the UI press follow the effects volume.
			Assert.Contains("volume: 0.8\n", log);
			Assert.Contains("sound: PirateTheme\n  volume: 0.5\n", log);
			Assert.Contains("sound: PirateAmbiance\n  volume: 0.25\n", log);
			Assert.Contains("sound: sfxUIPress\n  volume: 0.25\n", log);
			Assert.Matches(@"\[AUDIO\]\nGlobalVolume = 0\.8\nMusicVolume = 0\.5\nSfxVolume = 0\.25\n", Config(host));

			// A fresh run brings back the saved volumes before anything is touched.
			log = host.Run("seconds 16\\nsounds\\n");
			Assert.Contains("volume: 0.8\nsound: PirateTheme\n  volume: 0.5\n", log);
		}

		[Fact]
		public void TheStreetsPlaylistStartsAfterItsDelayAndAdvancesAndAConversationANoticeAndADoorbellPlayTheirOwn()
		{
			HostRun host = new HostRun();
			MainMenuTests.Save(Path.Combine(host.Dir, "persistent"), "Bob", 0, 50);
			// Waiting two seconds instead of three puts the first dump before the playlist's delay
			// ends, so no street theme plays yet.
			string toStreet = StreetNpcTests.ToDayStreet.Replace("seconds 3\\n", "seconds 2\\n");
			// Seven sound dumps follow: on arrival, 2 s later, 12 s after that, inside the
			// neighbour's conversation, after it closes, after the notice, and at the doorbell.
			string log = host.Run(toStreet + "sounds\\nseconds 2\\nsounds\\nseconds 12\\nsounds\\n"
				+ "hold RightArrow 2.8\\nclick izNeighbour/OuterIcon\\nseconds 1.5\\nsounds\\npress Submit\\npress Submit\\nseconds 1.5\\nsounds\\n"
				+ "press Submit\\nseconds 1\\nhold RightArrow 2.8\\npress Submit\\nseconds 1.5\\nsounds\\nhold RightArrow 2.7\\npress Submit\\nsounds\\n");
			// Each piece keeps only the leading volume and sound lines of one dump, stopping at
			// the first other line so later log text can't count.
			string[] sounds = log.Split("> sounds\n").Skip(1).Select(s => string.Concat(s.Split('\n').TakeWhile(l => l.StartsWith("volume:") || l.StartsWith("sound:") || l.StartsWith("  volume:")).Select(l => l + "\n"))).ToArray();
			Assert.Contains("sound: StreetAmbiance", sounds[0]);
			Assert.Contains("sound: FountainLoop\n  volume: 0.5\n", sounds[0]);
			Assert.DoesNotContain("StreetTheme", sounds[0]);
			Assert.Contains("sound: StreetTheme", sounds[1]);
			Assert.Contains("sound: StreetTheme", sounds[2]);
			// The conversation swaps in its own theme and ambiance and silences the street's; once
			// it ends, the street's come back.
			Assert.Contains("sound: NeighbourTheme", sounds[3]);
			Assert.Contains("sound: BackyardAmbiance", sounds[3]);
			Assert.DoesNotContain("StreetTheme", sounds[3]);
			Assert.DoesNotContain("StreetAmbiance", sounds[3]);
			Assert.Contains("sound: StreetTheme", sounds[4]);
			Assert.Contains("sound: StreetAmbiance", sounds[4]);
			Assert.DoesNotContain("NeighbourTheme", sounds[4]);
			Assert.Contains("sound: LostDogTune", sounds[5]);
			// The doorbell plays once, not looped, at its place in the street.
			Assert.Contains("MusicController: PlaySfx: sfxDoorbell at (30.0, 0.0, 2.0), Loop: False", log);
			Assert.Contains("sound: sfxDoorbell\n  volume: 0.8\n", sounds[6]);
		}

		[Fact]
		public void HoveringOrSelectingAControlPlaysItsHoverSoundAndRumblesAndPressingPlaysThePressSound()
		{
			string log = new HostRun().Run("seconds 16\\nrumble\\nclick uiMainMenu/Panels/Main/btnSettings\\nrumble\\nseconds 1\\n"
				+ "click " + G + "VSync/btnRight\\npress Submit\\nrumble\\nscreen\\n");
			// Cuts the log at each command echo and keeps the clicks and presses; each of the
			// first two clicks plays the hover sound twice and ends with the press sound.
			string[] clicks = log.Split("> ").Where(s => s.StartsWith("click") || s.StartsWith("press")).ToArray();
			foreach (string click in clicks.Take(2))
				Assert.Matches(@"PlayUISFX: sfxUIHover\n.*PlayUISFX: sfxUIHover\n(.*\n)*.*PlayUISFX: sfxUIPress\n", click);
			// Without the Multiline option the anchors cover the whole piece, so a Submit press
			// logs one line ending in the press sound and nothing else.
			Assert.Matches(@"^press Submit\n.*PlayUISFX: sfxUIPress\n$", clicks[2]);
			Assert.Contains("rumble: 0\n", log);
			Assert.Contains("rumble: 3\n", log);
			Assert.Contains("rumble: 7\n", log);
			Assert.Contains(G + "VSync/txtValue: Off", log);
		}

		[Fact]
		public void TheStreetCameraAndLightsFollowTheGraphicsKeys()
		{
			// Each inspect dumps the components of the named object, for the camera's
			// post-processing and the sun light.
			const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\ninspect Main Camera\\ninspect StreetLights/Sun\\n";
			string log = new HostRun().Run(ToStreet);
			// By default the layer is on with fast approximate anti-aliasing and the sun at 0.2.
			Assert.Contains("PostProcessLayer: enabled=True volumeLayer=-1 antialiasingMode=FastApproximateAntialiasing fastApproximateAntialiasing={fastMode=False}", log);
			Assert.Contains("Light: enabled=True intensity=0.2", log);

			// PostProcessingEnable = 0 leaves the layer on but moves its volume layer to 0;
			// anti-aliasing 3 becomes temporal with fast mode, and BrightnessAdjust becomes the
			// sun's intensity.
			log = new HostRun("[GRAPHICS]\nPostProcessingEnable = 0\nPostProcAntiAliasing = 3\nPostProcAntiAliasingFastMode = 1\nBrightnessAdjust = 0.6\n").Run(ToStreet);
			Assert.Contains("PostProcessLayer: enabled=True volumeLayer=0 antialiasingMode=TemporalAntialiasing fastApproximateAntialiasing={fastMode=True}", log);
			Assert.Contains("Light: enabled=True intensity=0.6", log);

			// PostProcessingHardEnable = 0 turns the layer off, and anti-aliasing shows None
			// despite the 2 asked for.
			log = new HostRun("[GRAPHICS]\nPostProcessingHardEnable = 0\nPostProcAntiAliasing = 2\n").Run(ToStreet);
			Assert.Contains("PostProcessLayer: enabled=False volumeLayer=-1 antialiasingMode=None", log);
		}
	}
}
