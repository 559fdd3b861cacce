/*
 * Holds the settings screen's state, lets the player step each option up or down, persists choices
 * and keeps on-screen labels in sync. Start restores Unity's quality level from the shared config
 * `Globals.sCfg`; when the stored preset is -1 (Custom), it also restores each graphics value one
 * by one. Each Change* handler alters a Unity QualitySettings value, a field or a config key, then
 * calls OnSettingChanged. OnSettingChanged writes every quality value back to the config and
 * refreshes all labels through UpdateLabels. Values reach disk only when OnSettingsClosed saves
 * the config, and a resolution change takes effect only when ApplyResolution is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Headliner.UI
{
	public class CSettingsUIMisterManagerMan : MonoBehaviour
	{
		public Text _QualityPresetText = null;
		/// <summary>
		/// Index into QualitySettings.names, or -1 for the Custom preset, where each graphics value
		/// is chosen separately.
		/// </summary>
		protected int _QualityPreset = 0;
		public string _QualityPresetCustomLabel = "Custom";

		[SerializeField] public Text _TextureQualityText = null;
			/// <summary>
			/// Indexed directly by QualitySettings.masterTextureLimit (0 to 3 here), so it needs at
			/// least four entries.
			/// </summary>
			[SerializeField] public List<string> _TextureQualityNames = new List<string>( new string[] { "Full", "Half", "Quarter", "Eigth" } );
		[SerializeField] public Text _AntiAliasingText = null;
			[SerializeField] public List<string> _AntiAliasingNames = new List<string>( new string[] { "None", "x2", "x4", "x8" } );
		[SerializeField] public Text _AnisotropicFilteringText = null;
			[SerializeField] public List<string> _AnisotropicFilteringNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public Text _VSyncText = null;
			[SerializeField] public List<string> _VSyncNames = new List<string>( new string[] { "Off", "Every V-Blank", "Every Second V-Blank" } );
		[SerializeField] public Text _RealtimeReflectionProbesText = null;
			[SerializeField] public List<string> _RealtimeReflectionProbesNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public Text _SoftParticlesText = null;
			[SerializeField] public List<string> _SoftParticlesNames = new List<string>( new string[] { "Off", "On" } );
		/// <summary>
		/// Stepped by ChangeShadowQuality; for a named preset it is set from the preset as
		/// Min(preset, 2), so presets 2 and above give High.
		/// </summary>
		protected int _ShadowQuality = 1; // 0 = None, 1 = Medium, 2 = High
		[SerializeField] public Text _ShadowsQualityText = null;
			[SerializeField] public List<string> _ShadowsQualityNames = new List<string>( new string[] { "None", "Medium", "High" } );
		/// <summary>
		/// Index into Screen.resolutions; it is shown and persisted, but used to resize the screen
		/// only by ApplyResolution.
		/// </summary>
		[SerializeField] protected int _ResolutionIndex = 0;
		public Text _ResolutionText = null;
		[SerializeField] protected bool _Fullscreen = false;
		public Text _FullscreenText = null;
			[SerializeField] public List<string> _FullscreenNames = new List<string>( new string[] { "Off", "On" } );



		[Header( "Headliner Settings" )]
		[SerializeField] public string cCameraPostProcessingEnableConfigKey = "GRAPHICS.PostProcessingEnable";
		public bool cCameraPostProcessingEnableConfigDefault = true;
		public Text _CameraPostProcessingEnableText = null;
			[SerializeField] public List<string> _CameraPostProcessingEnableNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public string cStreetEnableVFXConfigKey = "STREET.EnableVFX";
		public bool cStreetEnableVFXConfigDefault = true;
		public Text _StreetEnableVFXText = null;
			[SerializeField] public List<string> _StreetEnableVFXNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public string cConversationBeepsEnableConfigKey = "AUDIO.ConversationBeepsEnable";
		public bool cConversationBeepsEnableDefault = true;
		public Text _ConversationBeepsEnableText = null;
			[SerializeField] public List<string> _ConversationBeepsEnableNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public string cOfficeUpeerStickyConfigKey = "OFFICE.AllowUpperSticy";
		public bool cOfficeUpeerStickyDefault = true;
		public Text _OfficeUpperStickyText = null;
			[SerializeField] public List<string> _OfficeUpperStickyNames = new List<string>( new string[] { "Off", "On" } );
		[SerializeField] public string cPostProcAAConfigKey = "GRAPHICS.PostProcAntiAliasing";
		/// <summary>
		/// A stored value outside 0..3 is clamped when its label is shown, not when it is stored.
		/// </summary>
		public int cPostProcAAConfigDefault = 1;
		public Text _PostProcessingText = null;
			[SerializeField] public List<string> _PostProcessingTextNames = new List<string>( new string[] { "None", "Fast", "Subpixel", "Temporal" } );
		[SerializeField] public string cSpeechBubbleSpeedConfigKey = "GAME.SpeechBubbleSpeed";
		public int cSpeechBubbleSpeedDefault = 1;
		/// <summary>
		/// Its value is stored as a float under cSpeechBubbleSpeedConfigKey, even though the
		/// default is an int.
		/// </summary>
		public Slider _SpeechBubbleSlider = null;






		public void OnSettingsClosed()
		{
			// This is the only place that saves here; the Change* handlers only update the config
			// in memory.
			Globals.sCfg.Save();
		}








//************************************************************** INITIALIZATION
		void Start()
		{
			// If we've stored values in the CConfig, load them (So that they persist between game sessions)
			if( Globals.sCfg.HasKey( "QUALITY.Preset" ) )
			{
				// The -1 fallback makes a key holding no usable value act as Custom, which skips
				// SetQualityLevel below.
				_QualityPreset = Globals.sCfg.GetInt( "QUALITY.Preset", -1 );
				if( _QualityPreset != -1 )
				{
					QualitySettings.SetQualityLevel( _QualityPreset, true );
					// Example: stored preset 0 gives shadows 0 (None), preset 1 gives 1, preset 4
					// gives 2 (High).
					_ShadowQuality = Mathf.Min( _QualityPreset, 2 );
				}
			}
			else
			{
				// On a first run, level 1 is applied and the individual QUALITY.* keys are not
				// read.
				_QualityPreset = 1;
				QualitySettings.SetQualityLevel( _QualityPreset, true );
			}
			// Only with Custom are the separately stored values reapplied on top of the current
			// quality level; each key is used only if present.
			if( _QualityPreset == -1 )
			{
				if( Globals.sCfg.HasKey( "QUALITY.Texture" ) )
				{
					QualitySettings.masterTextureLimit = Globals.sCfg.GetInt( "QUALITY.Texture", 0 );
				}
				if( Globals.sCfg.HasKey( "QUALITY.AntiAliasing" ) )
				{
					QualitySettings.antiAliasing = Globals.sCfg.GetInt( "QUALITY.AntiAliasing", 2 );
				}
				if( Globals.sCfg.HasKey( "QUALITY.AnisotropicFiltering" ) )
				{
					QualitySettings.anisotropicFiltering = ( Globals.sCfg.GetBool( "QUALITY.AnisotropicFiltering", true ) ) ? AnisotropicFiltering.ForceEnable : AnisotropicFiltering.Disable;
				}
				if( Globals.sCfg.HasKey( "QUALITY.VSync" ) )
				{
					QualitySettings.vSyncCount = Globals.sCfg.GetInt( "QUALITY.VSync", 1 );
				}
				if( Globals.sCfg.HasKey( "QUALITY.RealtimeReflectionProbes" ) )
				{
					QualitySettings.realtimeReflectionProbes = Globals.sCfg.GetBool( "QUALITY.RealtimeReflectionProbes", true );
				}
				if( Globals.sCfg.HasKey( "QUALITY.SoftParticles" ) )
				{
					QualitySettings.softParticles = Globals.sCfg.GetBool( "QUALITY.SoftParticles", true );
				}
				if( Globals.sCfg.HasKey( "QUALITY.ShadowQuality" ) )
				{
					_ShadowQuality = Globals.sCfg.GetInt( "QUALITY.ShadowQuality", 1 );
					// Works here because _QualityPreset is -1; UpdateShadowsQuality does nothing
					// for named presets.
					UpdateShadowsQuality();
				}
			}
			if( Globals.sCfg.HasKey( "QUALITY.ResolutionIndex" ) )
			{
				_ResolutionIndex = Globals.sCfg.GetInt( "QUALITY.ResolutionIndex", 7 );
			}
			else
			{
				// If this is the first run, find the closest matching screen resolution
				// Falls back to index 7, or the last entry of a shorter list, when no entry matches
				// the current screen size.
				_ResolutionIndex = Mathf.Min( 7, Screen.resolutions.Length - 1 );
				// The first entry whose size equals the current screen wins and ends the search.
				for( int i = 0; i < Screen.resolutions.Length; ++i )
				{
					if (Screen.width == Screen.resolutions[i].width && Screen.height == Screen.resolutions[i].height)
					{
						_ResolutionIndex = i;
						break;
					}
				}
			}

			if( Globals.sCfg.HasKey( "QUALITY.Fullscreen" ) )
			{
				_Fullscreen = Globals.sCfg.GetBool( "QUALITY.Fullscreen", true );
			}
			else
			{
				// With no stored choice, the current window mode is kept.
				_Fullscreen = Screen.fullScreen;
			}

			// A missing key falls back to cSpeechBubbleSpeedDefault, converted to float.
			_SpeechBubbleSlider.value = Globals.sCfg.GetFloat( cSpeechBubbleSpeedConfigKey, cSpeechBubbleSpeedDefault );

			// Update all of the labels to match what we're using now
			UpdateLabels();
		}




		/// <summary>
		/// Maps the 0..2 shadow tier to a fixed set of Unity shadow values; any value above 1 is
		/// treated as High.
		/// </summary>
		protected void UpdateShadowsQuality()
		{
			// This must only be called if we're using Custom Quality Preset
			if( _QualityPreset != -1 )
			{
				return;
			}

			//! 0 = None, 1 = Medium, 2 = High
			if( _ShadowQuality == 0 ) // none
			{
				QualitySettings.shadows = ShadowQuality.Disable;
				QualitySettings.shadowProjection = ShadowProjection.CloseFit;
				QualitySettings.shadowmaskMode = ShadowmaskMode.Shadowmask;
				QualitySettings.shadowResolution = ShadowResolution.Low;
				QualitySettings.shadowCascades = 0;
			}
			else if( _ShadowQuality == 1 ) // medium
			{
				QualitySettings.shadows = ShadowQuality.HardOnly;
				QualitySettings.shadowProjection = ShadowProjection.CloseFit;
				QualitySettings.shadowmaskMode = ShadowmaskMode.Shadowmask;
				QualitySettings.shadowResolution = ShadowResolution.Medium;
				QualitySettings.shadowCascades = 2;
			}
			else // high
			{
				QualitySettings.shadows = ShadowQuality.All;
				QualitySettings.shadowProjection = ShadowProjection.StableFit;
				QualitySettings.shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
				QualitySettings.shadowResolution = ShadowResolution.High;
				QualitySettings.shadowCascades = 4;
			}
		}






		public void ApplyResolution()
		{
			// Applies the chosen index and window mode to the screen; _ResolutionIndex must be
			// within Screen.resolutions.
			Screen.SetResolution( Screen.resolutions[_ResolutionIndex].width, Screen.resolutions[_ResolutionIndex].height, _Fullscreen );
		}












//************************************************************** SELECTORS

		protected void OnSettingChanged( bool inSetQualityLevelCustom = false )
		{
			// Handlers that change a single graphics value pass true, which switches the preset to
			// Custom so Start restores those values next run.
			if( inSetQualityLevelCustom )
			{
				_QualityPreset = -1;
			}

			// All values are rewritten on every change, whatever changed, so the config always
			// mirrors the live QualitySettings.
			Globals.sCfg.SetInt( "QUALITY.Preset", _QualityPreset );

			// Save the values in the CConfig (So that they persist between game sessions)
			Globals.sCfg.SetInt( "QUALITY.Texture", QualitySettings.masterTextureLimit );
			Globals.sCfg.SetInt( "QUALITY.AntiAliasing", QualitySettings.antiAliasing );
			Globals.sCfg.SetBool( "QUALITY.AnisotropicFiltering", QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable );
			Globals.sCfg.SetInt( "QUALITY.VSync", QualitySettings.vSyncCount );
			Globals.sCfg.SetBool( "QUALITY.RealtimeReflectionProbes", QualitySettings.realtimeReflectionProbes );
			Globals.sCfg.SetBool( "QUALITY.SoftParticles", QualitySettings.softParticles );
			Globals.sCfg.SetInt( "QUALITY.ShadowQuality", _ShadowQuality );
			Globals.sCfg.SetInt( "QUALITY.ResolutionIndex", _ResolutionIndex );
			Globals.sCfg.SetBool( "QUALITY.Fullscreen", _Fullscreen );
			
			// Reapplies shadow settings from _ShadowQuality, which only has an effect while the
			// preset is Custom.
			UpdateShadowsQuality();
			UpdateLabels();
		}












		protected void UpdateLabels()
		{
			// Most labels index their name list directly with the live value, so a value outside a
			// list's range would throw here.
			_QualityPresetText.text = ( _QualityPreset == -1 ) ? PrepLabel( _QualityPresetCustomLabel ) : PrepLabel( QualitySettings.names[_QualityPreset] );
			// masterTextureLimit 0 shows "Full", 1 shows "Half", and so on.
			_TextureQualityText.text = PrepLabel( _TextureQualityNames[QualitySettings.masterTextureLimit] );
			_AntiAliasingText.text = PrepLabel( GetAAName() );
			_AnisotropicFilteringText.text = PrepLabel( _AnisotropicFilteringNames[( QualitySettings.anisotropicFiltering != AnisotropicFiltering.ForceEnable ) ? 0 : 1] );
			_VSyncText.text = PrepLabel( _VSyncNames[QualitySettings.vSyncCount] );
			_RealtimeReflectionProbesText.text = PrepLabel( _RealtimeReflectionProbesNames[( !QualitySettings.realtimeReflectionProbes ) ? 0 : 1] );
			_SoftParticlesText.text = PrepLabel( _SoftParticlesNames[( !QualitySettings.softParticles ) ? 0 : 1] );
			_ShadowsQualityText.text = PrepLabel( _ShadowsQualityNames[_ShadowQuality] );

			// The resolution label is built from the width and height, e.g. "1920x1080", and is
			// not passed through PrepLabel.
			_ResolutionText.text = Screen.resolutions[_ResolutionIndex].width + "x" + Screen.resolutions[_ResolutionIndex].height;
			_FullscreenText.text = PrepLabel( _FullscreenNames[( !_Fullscreen ) ? 0 : 1] );

			_StreetEnableVFXText.text = PrepLabel( _StreetEnableVFXNames[( !Globals.sCfg.GetBool( cStreetEnableVFXConfigKey, cStreetEnableVFXConfigDefault ) ) ? 0 : 1] );
			_ConversationBeepsEnableText.text = PrepLabel( _ConversationBeepsEnableNames[( !Globals.sCfg.GetBool( cConversationBeepsEnableConfigKey, cConversationBeepsEnableDefault ) ) ? 0 : 1] );
			// This label is optional: its toggle is shown only when the Text field is assigned.
			if( _OfficeUpperStickyText )
			{
				_OfficeUpperStickyText.text = PrepLabel( _OfficeUpperStickyNames[( !Globals.sCfg.GetBool( cOfficeUpeerStickyConfigKey, cOfficeUpeerStickyDefault ) ) ? 0 : 1] );
			}
			_CameraPostProcessingEnableText.text = PrepLabel( _CameraPostProcessingEnableNames[( !Globals.sCfg.GetBool( cCameraPostProcessingEnableConfigKey, cCameraPostProcessingEnableConfigDefault ) ) ? 0 : 1] );
			// Example: ChangeQualityPreset can store 5 here, which is clamped to 3 and shows
			// "Temporal".
			int postProcAA = Mathf.Clamp( Globals.sCfg.GetInt( cPostProcAAConfigKey, cPostProcAAConfigDefault ), 0, 3 );
			_PostProcessingText.text = PrepLabel( _PostProcessingTextNames[postProcAA] );
		}

		protected string PrepLabel( string inStr )
		{
			// Every label goes through CTextPreparer with the "SettingsLabel" style.
			return CTextPreparer.Get().Prepare( inStr, "SettingsLabel" );
		}

		protected string GetAAName()
		{
			// Converts an MSAA sample count to a list index (0, 2, 4, 8 map to 0..3); any other
			// count gives an empty label.
			switch( QualitySettings.antiAliasing )
			{
				case 0: return _AntiAliasingNames[0];
				case 2: return _AntiAliasingNames[1];
				case 4: return _AntiAliasingNames[2];
				case 8: return _AntiAliasingNames[3];
				default: return string.Empty;
			}
		}


		public void ChangeQualityPreset( bool inForward )
		{
			if( _QualityPreset == -1 )
			{
				// Leaving Custom always lands on preset 1, whichever direction was pressed.
				_QualityPreset = 1;
			}
			else
			{
				_QualityPreset += inForward ? 1 : -1;
				// Wraps at both ends: stepping past the last Unity level returns to 0, and
				// stepping below 0 goes to the last level.
				if( _QualityPreset >= QualitySettings.names.Length )
				{
					_QualityPreset = 0;
				}
				else if( _QualityPreset <= -1 )
				{
					_QualityPreset = QualitySettings.names.Length - 1;
				}
			}

			if( _QualityPreset != -1 )
			{
				// NOTE: We're trying to split this C+ code away from Unity's graphics settings as much as possible, but we've hardcoded a few fields
				// Our quality preset system is based on is hardcoded to match the order of Unity's QualityPresets , so Custom means
				// that we need to allow the player to choose their own values.
				_ShadowQuality = Mathf.Min( _QualityPreset, 2 );
				UpdateShadowsQuality();
				// Presets above 0 turn street VFX and camera post-processing on; preset 0 turns
				// them off.
				Globals.sCfg.SetBool( cStreetEnableVFXConfigKey, ( _QualityPreset > 0 ) );
				Globals.sCfg.SetBool( cCameraPostProcessingEnableConfigKey, ( _QualityPreset > 0 ) );
				// The post-processing AA mode is set to the preset index, e.g. preset 2 selects
				// "Subpixel".
				Globals.sCfg.SetInt( cPostProcAAConfigKey, _QualityPreset );
			}
		
			// Sets Unity's level before OnSettingChanged, so the values it saves are those of the
			// new preset.
			QualitySettings.SetQualityLevel( _QualityPreset );
			OnSettingChanged();
		}

		public void ChangeTextureQuality( bool b )
		{
			int textureLimit = QualitySettings.masterTextureLimit;
			if( !b )
			{
				// Stepping with false raises the limit, which means smaller textures (0→1→2→3→0);
				// true steps back, with 0 wrapping to 3.
				textureLimit = (textureLimit + 1) % 4;
			}
			else if( textureLimit != 0 )
			{
				textureLimit = (textureLimit - 1) % 4;
			}
			else
			{
				textureLimit = 3;
			}
			QualitySettings.masterTextureLimit = textureLimit;

			OnSettingChanged( true );
		}

		public void ChangeAntiAliasing( bool inForward )
		{
			int samples = QualitySettings.antiAliasing;
			// Cycles 0→2→4→8→0 forward and the reverse backward; a count not in this set is left
			// unchanged.
			if( samples == 0 )
			{
				samples = inForward ? 2 : 8;
			}
			else if( samples == 2 )
			{
				samples = inForward ? 4 : 0;
			}
			else if( samples == 4 )
			{
				samples = inForward ? 8 : 2;
			}
			else if( samples == 8 )
			{
				samples = inForward ? 0 : 4;
			}
			QualitySettings.antiAliasing = samples;

			OnSettingChanged( true );
		}

		public void ChangeAnisotropicFiltering( bool inForward )
		{
			// Toggles whatever the direction; any mode other than ForceEnable, including
			// per-texture Enable, becomes ForceEnable.
			QualitySettings.anisotropicFiltering = ( QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable ) ? AnisotropicFiltering.Disable : AnisotropicFiltering.ForceEnable;

			OnSettingChanged( true );
		}

		public void ChangeVSync( bool inForward )
		{
			int vSyncCount = QualitySettings.vSyncCount;
			if( inForward )
			{
				// Cycles 0→1→2→0 forward; backward, 0 wraps to 2.
				vSyncCount = (vSyncCount + 1) % 3;
			}
			else if( vSyncCount != 0 )
			{
				vSyncCount = (vSyncCount - 1) % 3;
			}
			else
			{
				vSyncCount = 2;
			}
			QualitySettings.vSyncCount = vSyncCount;

			OnSettingChanged( true );
		}

		public void ChangeRealtimeReflectionProbes( bool inForward )
		{
			QualitySettings.realtimeReflectionProbes = !QualitySettings.realtimeReflectionProbes;

			OnSettingChanged( true );
		}

		public void ChangeSoftParticles( bool inForward )
		{
			QualitySettings.softParticles = !QualitySettings.softParticles;

			OnSettingChanged( true );
		}

		public void ChangeShadowQuality( bool inForward )
		{
			// Same wrap as VSync: forward 2 becomes 0, backward 0 becomes 2.
			_ShadowQuality = inForward ? ( _ShadowQuality + 1 ) % 3 : ( ( _ShadowQuality != 0 )? (_ShadowQuality - 1 ) % 3 : _ShadowQuality = 2 );

			OnSettingChanged( true );
		}

		public void ChangeResolution( bool inForward )
		{
			// Wraps over the available resolutions; e.g. with 10 entries, forward from 9 gives 0
			// and backward from 0 gives 9.
			_ResolutionIndex = inForward ? ( _ResolutionIndex + 1 ) % Screen.resolutions.Length : ( ( _ResolutionIndex != 0 ) ? ( _ResolutionIndex - 1 ) % Screen.resolutions.Length : _ResolutionIndex = Screen.resolutions.Length - 1 );

			OnSettingChanged();
		}

		public void ChangeFullscreen( bool inForward )
		{
			// Flips the stored mode only; the screen is not changed until ApplyResolution runs.
			_Fullscreen = !_Fullscreen;
			OnSettingChanged();
		}





		public void ChangeCameraPostProcessingEnable( bool inForward )
		{
			// These toggles change only config keys, so the quality preset is not switched to
			// Custom.
			Globals.sCfg.ToggleBool( cCameraPostProcessingEnableConfigKey, cCameraPostProcessingEnableConfigDefault );
			OnSettingChanged();
		}

		public void ChangeStreetEnableVFX( bool inForward )
		{
			Globals.sCfg.ToggleBool( cStreetEnableVFXConfigKey, cStreetEnableVFXConfigDefault );
			OnSettingChanged();
		}

		public void ChangeConversationBeepsEnable( bool inForward )
		{
			Globals.sCfg.ToggleBool( cConversationBeepsEnableConfigKey, cConversationBeepsEnableDefault );
			OnSettingChanged();
		}

		public void ChangeOfficeUpperStickyMode( bool inForward )
		{
			Globals.sCfg.ToggleBool( cOfficeUpeerStickyConfigKey, cOfficeUpeerStickyDefault );
			OnSettingChanged();
		}

		public void ChangePostProcAntiAliasing( bool inForward )
		{
			// Uses the same wrap as VSync, over the four post-processing modes.
			int aa = Globals.sCfg.GetInt( cPostProcAAConfigKey, cPostProcAAConfigDefault );
			if( inForward )
			{
				aa = (aa + 1) % 4;
			}
			else if( aa != 0 )
			{
				aa = (aa - 1) % 4;
			}
			else
			{
				aa = 3;
			}
			Globals.sCfg.SetInt( cPostProcAAConfigKey, aa );

			OnSettingChanged();
		}

		public void ChangeSpeechBubbleSpeed()
		{
			// Called when the slider moves; it stores the slider's current value as is.
			Globals.sCfg.SetFloat( cSpeechBubbleSpeedConfigKey, _SpeechBubbleSlider.value );
			OnSettingChanged();
		}
	}
}
