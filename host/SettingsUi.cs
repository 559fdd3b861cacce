// The settings panels a menu holds: the graphics settings (each selector's value between two arrows that
// step it back and forth, Apply for the resolution, the speech-bubble speed slider) and the audio settings
// (global, music and effects sliders whose fill lights up when selected); and the menu feedback every
// control of a canvas gets (hover and press sounds, rumble).
using Headliner.Audio;
using Headliner.UI;
using K;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		public static CSettingsUIMisterManagerMan GraphicsSettings(GameObject parent)
		{
			GameObject panel = Obj("Graphics", parent);
			CSettingsUIMisterManagerMan ui = Add<CSettingsUIMisterManagerMan>(panel);
			ui._QualityPresetText = Selector(panel, "QualityPreset", "Quality", ui, "ChangeQualityPreset");
			ui._TextureQualityText = Selector(panel, "TextureQuality", "Textures", ui, "ChangeTextureQuality");
			ui._AntiAliasingText = Selector(panel, "AntiAliasing", "Anti-aliasing", ui, "ChangeAntiAliasing");
			ui._AnisotropicFilteringText = Selector(panel, "AnisotropicFiltering", "Anisotropic filtering", ui, "ChangeAnisotropicFiltering");
			ui._VSyncText = Selector(panel, "VSync", "V-Sync", ui, "ChangeVSync");
			ui._RealtimeReflectionProbesText = Selector(panel, "RealtimeReflectionProbes", "Reflections", ui, "ChangeRealtimeReflectionProbes");
			ui._SoftParticlesText = Selector(panel, "SoftParticles", "Soft particles", ui, "ChangeSoftParticles");
			ui._ShadowsQualityText = Selector(panel, "ShadowsQuality", "Shadows", ui, "ChangeShadowQuality");
			ui._ResolutionText = Selector(panel, "Resolution", "Resolution", ui, "ChangeResolution");
			ui._FullscreenText = Selector(panel, "Fullscreen", "Fullscreen", ui, "ChangeFullscreen");
			Btn(panel, "btnApply", "Apply", ui, "ApplyResolution");
			ui._CameraPostProcessingEnableText = Selector(panel, "CameraPostProcessingEnable", "Post-processing", ui, "ChangeCameraPostProcessingEnable");
			ui._PostProcessingText = Selector(panel, "PostProcAntiAliasing", "Smoothing", ui, "ChangePostProcAntiAliasing");
			ui._StreetEnableVFXText = Selector(panel, "StreetEnableVFX", "Street effects", ui, "ChangeStreetEnableVFX");
			ui._ConversationBeepsEnableText = Selector(panel, "ConversationBeepsEnable", "Conversation beeps", ui, "ChangeConversationBeepsEnable");
			ui._OfficeUpperStickyText = Selector(panel, "OfficeUpperSticky", "Office sticky notes on top", ui, "ChangeOfficeUpperStickyMode");
			ui._SpeechBubbleSlider = SettingsSlider(panel, "sldSpeechBubbleSpeed", "Speech bubble speed");
			ui._SpeechBubbleSlider.minValue = 0.25f;
			ui._SpeechBubbleSlider.maxValue = 3f;
			ui._SpeechBubbleSlider.onValueChanged.AddPersistentListener(ui, "ChangeSpeechBubbleSpeed");
			return ui;
		}

		public static CAudioSettingsUIMisterManagerMan AudioSettings(GameObject parent)
		{
			GameObject panel = Obj("Audio", parent);
			CAudioSettingsUIMisterManagerMan ui = Add<CAudioSettingsUIMisterManagerMan>(panel);
			ui._sldGlobalVolume = SettingsSlider(panel, "sldGlobalVolume", "Volume");
			ui._sldMusicVolume = SettingsSlider(panel, "sldMusicVolume", "Music");
			ui._sldSfxVolume = SettingsSlider(panel, "sldSfxVolume", "Sounds");
			return ui;
		}

		/// <summary>The pause menu's settings: a button on its main panel swaps it for the graphics settings, whose Back swaps
		/// back; and the menu's rumble (its sounds would wire only once the game runs again, so it has none).</summary>
		static void PauseSettings(GameObject menu, GameObject main)
		{
			GameObject settings = Panel(menu, "Settings", false);
			CSettingsUIMisterManagerMan graphics = GraphicsSettings(settings);
			Button open = Btn(main, "btnSettings", "Settings");
			open.onClick.AddPersistentListener(settings, "SetActive", true);
			open.onClick.AddPersistentListener(main, "SetActive", false);
			Button back = Btn(settings, "btnBack", "Back", graphics, "OnSettingsClosed");
			back.onClick.AddPersistentListener(main, "SetActive", true);
			back.onClick.AddPersistentListener(settings, "SetActive", false);
			Add<KOnActivateSelectUIElement>(settings)._TargetObject = graphics.transform.Find("QualityPreset/btnLeft").gameObject;
			Add<CCanvasVibrationPreparer>(menu);
		}

		/// <summary>Hover and press sounds and rumble on every button, slider, toggle and field under the canvas.</summary>
		public static void MenuFeedback(GameObject canvas)
		{
			Add<CMCanvasSfxPreparer>(canvas, p =>
			{
				p._SfxButtonEnter = AudioClip.Create("sfxUIHover", 4410, 1, 44100, false);
				p._SfxButtonDown = AudioClip.Create("sfxUIPress", 8820, 1, 44100, false);
			});
			Add<CCanvasVibrationPreparer>(canvas);
		}

		/// <summary>A setting's label, its value between a back arrow and a forward arrow (the handler's bool).</summary>
		static Text Selector(GameObject parent, string name, string label, Object target, string method)
		{
			GameObject row = Obj(name, parent);
			Txt(row, "lblName", label);
			Arrow(row, "btnLeft", target, method, false);
			Text value = Txt(row, "txtValue", "");
			Arrow(row, "btnRight", target, method, true);
			return value;
		}

		static Slider SettingsSlider(GameObject parent, string name, string label)
		{
			GameObject go = Obj(name, parent);
			Slider s = Add<Slider>(go);
			Txt(go, "Label", label);
			GameObject fill = Obj("Fill", go);
			s.fillRect = Add<RectTransform>(fill);
			Add<Image>(fill);
			Add<CUISliderSelectChangeFill>(go);
			return s;
		}
	}
}
