/*
 * Drives the graphics settings panel and the street's music controller directly in this process
 * rather than through a scripted host run. The constructor starts a new game, removes the quality
 * and graphics keys from the config and pins three global quality settings, so each panel opens
 * from the same state. Time moves only through Frames, one 1/30 s engine step each, so a frame
 * count divided by 30 gives seconds. Dispose swaps in an empty scene and clears the scene builder
 * so the next test doesn't inherit the street.
 */
using System;
using Headliner;
using Headliner.Audio;
using Headliner.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules under the settings and the music, in this process: the host's graphics settings panel on a
	/// config without quality keys, and the host's street for its playlist.</summary>
	public class SettingsSoundRulesTests : IDisposable
	{
		readonly GameObject _Root = new GameObject("SettingsRoot");

		public SettingsSoundRulesTests()
		{
			World.NewGame(World.TempDir());
			// With these keys gone, leftovers from an earlier test can't set the labels the panel
			// starts with.
			foreach (string key in new[] { "QUALITY.Preset", "QUALITY.Texture", "QUALITY.AntiAliasing", "QUALITY.AnisotropicFiltering", "QUALITY.VSync", "QUALITY.ShadowQuality", "QUALITY.ResolutionIndex", "QUALITY.Fullscreen", "GRAPHICS.PostProcessingEnable", "GRAPHICS.PostProcAntiAliasing", "STREET.EnableVFX" })
				Globals.sCfg.Remove(key);
			// QualitySettings are global to the process and outlive each test, so they are reset
			// here too.
			QualitySettings.masterTextureLimit = 0;
			QualitySettings.antiAliasing = 2;
			QualitySettings.vSyncCount = 1;
		}

		public void Dispose()
		{
			UnityEngine.Object.Destroy(_Root);
			SceneManager.LoadScene("Empty");
			// The empty scene gets two steps to load before the builder that made the street is
			// cleared.
			Frames(2);
			Engine.SceneBuilder = null;
		}

		static void Frames(int inCount)
		{
			for (int i = 0; i < inCount; ++i) Engine.Step(1f / 30f);
		}

		CSettingsUIMisterManagerMan Graphics()
		{
			// One frame after building lets the panel fill its labels before they are read.
			CSettingsUIMisterManagerMan ui = Host.Scenes.GraphicsSettings(_Root);
			Frames(1);
			return ui;
		}

		/// <summary>The host's street on the first day, with its music controller.</summary>
		static CMSceneMusicController Street()
		{
			// Day 0 picks the first day's street, and the host's builder makes the scene when
			// "Street" loads; ten frames let its controller start.
			World.Vars._CurrentDay = 0;
			Engine.SceneBuilder = Host.Scenes.Build;
			SceneManager.LoadScene("Street");
			Frames(10);
			return CMSceneMusicController.Get();
		}

		/// <summary>
		/// Reads the txtValue text under one row of the panel.
		/// </summary>
		static string Label(CSettingsUIMisterManagerMan inUI, string inRow) { return inUI.transform.Find(inRow + "/txtValue").GetComponent<Text>().text; }

		[Fact]
		public void EachSelectorWrapsAroundAtBothEndsAndAPresetSetsShadowsWithinTheirThreeLevels()
		{
			CSettingsUIMisterManagerMan ui = Graphics();
			Assert.Equal("Low", Label(ui, "QualityPreset"));
			// Left from Low passes Very Low and wraps to Ultra; right from Ultra wraps to Very
			// Low, which also sets shadows to None and turns VFX and post-process anti-aliasing
			// off.
			ui.ChangeQualityPreset(false);
			ui.ChangeQualityPreset(false);
			Assert.Equal("Ultra", Label(ui, "QualityPreset"));
			Assert.Equal("High", Label(ui, "ShadowsQuality"));
			ui.ChangeQualityPreset(true);
			Assert.Equal("Very Low", Label(ui, "QualityPreset"));
			Assert.Equal("None", Label(ui, "ShadowsQuality"));
			Assert.Equal("Off", Label(ui, "StreetEnableVFX"));
			Assert.Equal("None", Label(ui, "PostProcAntiAliasing"));

			// Changing any single field turns the preset to Custom. Each selector wraps both ways:
			// Full and Eigth, x8 and None, Off and Every Second V-Blank, None and High, 1920x1080
			// and 1280x720 sit next to each other across an end.
			ui.ChangeTextureQuality(true);
			Assert.Equal("Eigth", Label(ui, "TextureQuality"));
			Assert.Equal("Custom", Label(ui, "QualityPreset"));
			ui.ChangeTextureQuality(false);
			Assert.Equal("Full", Label(ui, "TextureQuality"));
			ui.ChangeAntiAliasing(false);
			ui.ChangeAntiAliasing(false);
			Assert.Equal("x8", Label(ui, "AntiAliasing"));
			ui.ChangeAntiAliasing(true);
			Assert.Equal("None", Label(ui, "AntiAliasing"));
			ui.ChangeVSync(true);
			ui.ChangeVSync(true);
			Assert.Equal("Off", Label(ui, "VSync"));
			ui.ChangeVSync(false);
			Assert.Equal("Every Second V-Blank", Label(ui, "VSync"));
			ui.ChangeShadowQuality(false);
			Assert.Equal("High", Label(ui, "ShadowsQuality"));
			ui.ChangeShadowQuality(true);
			Assert.Equal("None", Label(ui, "ShadowsQuality"));
			ui.ChangeResolution(true);
			Assert.Equal("1280x720", Label(ui, "Resolution"));
			ui.ChangeResolution(false);
			Assert.Equal("1920x1080", Label(ui, "Resolution"));
			ui.ChangePostProcAntiAliasing(false);
			Assert.Equal("Temporal", Label(ui, "PostProcAntiAliasing"));
			ui.ChangePostProcAntiAliasing(true);
			Assert.Equal("None", Label(ui, "PostProcAntiAliasing"));

			// From Custom a step left lands on Low, which the config stores as 1; the -2 default
			// would show the key was never written.
			ui.ChangeQualityPreset(false);
			Assert.Equal("Low", Label(ui, "QualityPreset"));
			Assert.Equal(1, Globals.sCfg.GetInt("QUALITY.Preset", -2));
		}

		[Fact]
		public void ACustomPresetBringsBackEachSavedFieldANamedPresetOnlyItsLevel()
		{
			// Preset -1 is Custom, so each saved field comes back: Texture 2 shows Quarter and
			// ResolutionIndex 1 shows 1366x768; ShadowQuality 0 also turns the engine's shadows
			// off.
			Globals.sCfg.ParseTextData("[QUALITY]\nPreset = -1\nTexture = 2\nAntiAliasing = 8\nAnisotropicFiltering = true\nVSync = 0\nShadowQuality = 0\nResolutionIndex = 1\nFullscreen = false\n");
			CSettingsUIMisterManagerMan ui = Graphics();
			Assert.Equal("Custom", Label(ui, "QualityPreset"));
			Assert.Equal("Quarter", Label(ui, "TextureQuality"));
			Assert.Equal("x8", Label(ui, "AntiAliasing"));
			Assert.Equal("On", Label(ui, "AnisotropicFiltering"));
			Assert.Equal("Off", Label(ui, "VSync"));
			Assert.Equal("None", Label(ui, "ShadowsQuality"));
			Assert.Equal("1366x768", Label(ui, "Resolution"));
			Assert.Equal("Off", Label(ui, "Fullscreen"));
			Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);

			// Under a named preset the saved Texture = 3 is not shown: the label stays Full and
			// the quality level becomes 4.
			Globals.sCfg.ParseTextData("[QUALITY]\nPreset = 4\nTexture = 3\n");
			QualitySettings.masterTextureLimit = 0;
			ui = Graphics();
			Assert.Equal("Very High", Label(ui, "QualityPreset"));
			Assert.Equal("Full", Label(ui, "TextureQuality"));
			Assert.Equal("High", Label(ui, "ShadowsQuality"));
			Assert.Equal(4, QualitySettings.GetQualityLevel());
		}

		[Fact]
		public void AFirstRunInAWindowOfNoListedSizeShowsTheLastResolution()
		{
			// A 1024x600 window matches no listed size, and with no saved index the panel shows
			// the last entry; the finally puts the screen back for later tests.
			Screen.SetResolution(1024, 600, false);
			try { Assert.Equal("1920x1080", Label(Graphics(), "Resolution")); }
			finally { Screen.SetResolution(1920, 1080, true); }
		}

		[Fact]
		public void ThePlaylistWaitsItsDelayAdvancesWhenATrackEndsAndStaysStoppedUntilToldToPlayOn()
		{
			CMSceneMusicController music = Street();
			// Shuffle off keeps the track order fixed.
			music._MusicShuffle = false;
			Assert.Null(music._MusicAudio);
			// Nothing plays at load; 75 frames (2.5 s) later the first track does.
			Frames(75);
			EazyTools.SoundManager.Audio first = music._MusicAudio;
			Assert.True(first.playing);
			Assert.Equal("StreetThemeA", first.audioSource.clip.name);

			// After 375 more frames (12.5 s) the first track has ended and a new audio object
			// plays StreetThemeA.
			Frames(12 * 30 + 15);
			Assert.False(first.playing);
			Assert.NotSame(first, music._MusicAudio);
			Assert.True(music._MusicAudio.playing);
			Assert.Equal("StreetThemeA", music._MusicAudio.audioSource.clip.name);

			CMSceneMusicController.StopMusic();
			EazyTools.SoundManager.Audio stopped = music._MusicAudio;
			// After StopMusic the same stopped audio stays for 600 frames (20 s); only
			// PlayNextMusic starts a track again.
			Frames(20 * 30);
			Assert.Same(stopped, music._MusicAudio);
			Assert.False(stopped.playing);
			CMSceneMusicController.PlayNextMusic();
			Assert.True(music._MusicAudio.playing);
		}

		[Fact]
		public void AMusicVolumeSetNotToChangeTheMusicLeavesTheTrackPlaying()
		{
			CMSceneMusicController music = Street();
			Frames(80);
			EazyTools.SoundManager.Audio playing = music._MusicAudio;
			// The player is moved to x 24, in reach of mvBar's volume; with _ChangeMusic off the
			// track that was playing keeps playing.
			GameObject.Find("mvBar").GetComponent<CMStreetMusicatorVolume>()._ChangeMusic = false;
			CMStreetLogic.Get().TeleportPlayerTo(new Vector3(24f, 0f, 0f));
			Frames(2);
			Assert.Same(playing, music._MusicAudio);
			Assert.True(playing.playing);
		}
	}
}
