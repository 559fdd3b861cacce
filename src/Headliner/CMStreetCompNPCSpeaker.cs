/*
 * Plays an NPC's positional voice: short one-shot barks picked by group ID, and a single ambient
 * loop. Both go through CMSceneMusicController.PlaySFX on this transform, then get their own max
 * distance and volume. _EnableSpeaker, which config can override at game start, gates every
 * playback method. Barks are rate-limited by scene time and skipped while the owning NPC's logic
 * sleeps.
 */
using System;
using EazyTools.SoundManager;
using Headliner.Audio;
using UnityEngine;

namespace Headliner
{
	////////////////////////////////////////////////////////////////////////////////
	public class CMStreetCompNPCSpeaker : CMStreetEntityCompBase
	{
		//////////
		[HeaderAttribute("Barks")]
		public float _Dealy											= 0.5f;				// delay between two barks to avoid playing same barks multiple times.
		public float _BarkDistance									= 10f;				// MAX distance until the bark can be heard
		public float _BarkVolume									= 1f;

		//////////
		[HeaderAttribute("Loop")]
		public float _LoopVolume									= 1f;
		public float _LoopDistance									= 10f;

		//////////
		public CBarkGroup[] _Barks									= null;
		public AudioClip[] _DefaultLoop								= null;

		//////////
		public bool _EnableSpeaker									= true;

		//////////
		protected float _LastPlayTime								= -1f;
		/// <summary>
		/// The current loop is held so that a new loop or StopLoop can stop it, which keeps at most
		/// one loop per speaker.
		/// </summary>
		protected EazyTools.SoundManager.Audio _Loop				= null;

		////////////////////////////////////////////////////////////////////////////////
		public override void OnGameStart()
		{
			base.OnGameStart();

			_EnableSpeaker = Globals.sCfg.GetBool( "STREET.NPCSpeakerEable", _EnableSpeaker );

			// Start the NPC Loop
			if( _DefaultLoop.Length > 0 )
			{
				PlayLoop( _DefaultLoop );
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		// Play a sound from an available array based on input ID string
		public void PlayBark( string inID )
		{
			if( _EnableSpeaker == false )
				return;

			// No spam!
			if( ( Headliner.CMSceneLogic.Get().SceneTime - _LastPlayTime ) < Globals.sCfg.GetFloat( "STREET.NPCSpeakerDelay", _Dealy ) )
				return;

			// Bail if the NPC has fallen asleep (if distance to player is too far)
			if( MyNPC.ShouldNPCLogicSleep() )
				return;

			// IDs match regardless of case. If several groups share an ID, the last one in _Barks
			// wins, and a random clip is taken from it.
			inID = inID.ToLower();
			AudioClip clip = null;
			for( int n = 0; n < _Barks.Length; ++n )
			{
				CBarkGroup grp = _Barks[n];
				if( grp._ID.ToLower() == inID ) {
					clip = _Barks[n]._Clips[ UnityEngine.Random.Range( 0, grp._Clips.Length ) ];
				}
			}

			if( clip == null ) {
				LogErrorOnce( "Failed to find Audio Clip for Group: " + inID );
				return;
			}

			EazyTools.SoundManager.Audio audio = CMSceneMusicController.PlaySFX( clip, transform, false );
			audio.Set3DMaxDistance( _BarkDistance );
			audio.SetVolume( _BarkVolume );

			_LastPlayTime = CMSceneLogic.Get().SceneTime;
		}
	
		////////////////////////////////////////////////////////////////////////////////
		public void PlayLoop( AudioClip[] inLoop )
		{
			if( _EnableSpeaker == false )
				return;

			if( inLoop == null || inLoop.Length == 0 )
			{
				LogError( "Passed in a NULL or empty AudioClip Loop Array to play." );
				return;
			}

			// One clip is picked uniformly; integer Random.Range excludes its upper bound, so
			// every index is valid.
			PlayLoop( inLoop[UnityEngine.Random.Range( 0, inLoop.Length )] );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void PlayLoop( AudioClip inLoop )
		{
			if( _EnableSpeaker == false )
				return;

			// Stopping first keeps a single loop alive; otherwise the old handle would be lost
			// while its sound keeps playing.
			StopLoop();

			_Loop = CMSceneMusicController.PlaySFX( inLoop, transform, true );
			_Loop.Set3DMaxDistance( _LoopDistance );
			_Loop.SetVolume( _LoopVolume );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void StopLoop()
		{
			if( _Loop != null ) {
				_Loop.Stop();
				_Loop = null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		[System.Serializable]
		public class CBarkGroup
		{
			[SerializeField]
			public string _ID;

			[SerializeField]
			public AudioClip[] _Clips;
		}
	}
}
