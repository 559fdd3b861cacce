/*
 * Changes scene audio through the scene music controller when enabled. It can edit the playlist by
 * prepending, appending or replacing it, start the next track, switch or stop the music, and stop
 * ambiance. On disable, when restoring is on, it advances to the next track if music was changed
 * and restarts ambiance if it was silenced. With _ActivateOnlyOnce, each direction runs once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Headliner.Audio;

namespace Headliner
{
	public class CMOnActivateMusicator : CMBaseBehaviour
	{
		public enum EMusicPlaylistChangeType
		{
			/// <summary>
			/// DontChange leaves the playlist alone and also skips the immediate play below.
			/// </summary>
			DontChange,


			Override,//only changes the track and play index of ScenarioLogic
			Prepend,//puts tracks at the beginning of the lsit
			Append//puts tracks at the end of the list
		}
		public AudioClip _Music;

		[Header("Music PlayList")]
		public EMusicPlaylistChangeType _MusicPlayListChangeType;
		public List<AudioClip> _MusicPlaylist = new List<AudioClip>();
		public bool _MusicPlayListPlayImmediately = true;

		[Header("Ambiance")]
		public bool _SilenceAmbiance;
		public bool _ActivateOnlyOnce = true;
		public bool _RestoreNormalAfterDeactivate = true;
		[Header("Music")]
		public bool _ChangeMusic = true;
		protected bool _HasActivated = false;
		protected bool _HasDeactivated = false;

		public override void OnEnable()
		{
			base.OnEnable();
			if (_HasActivated && _ActivateOnlyOnce)
				return;

			_HasActivated = true;

			if(_MusicPlayListChangeType !=EMusicPlaylistChangeType.DontChange)
			{
				CMSceneMusicController aMusicController = CMSceneMusicController.Get();
				if (_MusicPlayListChangeType == EMusicPlaylistChangeType.Prepend)
				{
					aMusicController.PlayListPrepend(_MusicPlaylist);
				}
				else if(_MusicPlayListChangeType == EMusicPlaylistChangeType.Append)
				{
					aMusicController.PlayListAppend(_MusicPlaylist);
				}
				else if (_MusicPlayListChangeType == EMusicPlaylistChangeType.Override)
				{
					aMusicController.PlayListChange(_MusicPlaylist);
				}
				// The next track starts only here, after a playlist edit, so
				// _MusicPlayListPlayImmediately has no effect with DontChange.
				if(_MusicPlayListPlayImmediately)
				{
					CMSceneMusicController.PlayNextMusic();
				}
			}
			// This step comes after the playlist step. When _Music is empty, the music is stopped
			// instead of changed.
			if (_ChangeMusic)
			{
				if (_Music)
				{
					CMSceneMusicController.ChangeMusic(_Music);
				}
				else
				{
					CMSceneMusicController.StopMusic();
				}
			}

			if (_SilenceAmbiance)
			{
				CMSceneMusicController.StopAmbiance();
			}
		}

		public override void OnDisable()
		{
			if (_HasDeactivated && _ActivateOnlyOnce)
				return;

			_HasDeactivated = true;

			if (_RestoreNormalAfterDeactivate)
			{
				// The earlier track is not remembered, so restoring simply advances the playlist.
				if (_ChangeMusic)
				{
					CMSceneMusicController.PlayNextMusic();
				}
				if (_SilenceAmbiance)
				{
					CMSceneMusicController.PlayAmbiance();
				}
			}
		}
	}
}
