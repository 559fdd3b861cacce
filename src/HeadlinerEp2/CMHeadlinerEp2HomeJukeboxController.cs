/*
 * Cycles background music through a clip list: each call advances the index, wraps to 0 past the
 * end, plays an optional change sound, then switches music.
 */
using Headliner;
using Headliner.Audio;
using Sirenix.OdinInspector;
using System.Collections.Generic;

using UnityEngine;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2HomeJukeboxController : CMBaseBehaviour
	{
		public AudioClip _SfxChangeSong;
		public List<AudioClip> _Songs;
		
		/// <summary>
		/// Starts at -1 so the first call plays song 0.
		/// </summary>
		public int _SongIndex = -1;

		//========================================================
		public void PlayNextSong()
		{
			if (_Songs == null || _Songs.Count == 0)
				return;

			_SongIndex++;
			if (_SongIndex >= _Songs.Count)
				_SongIndex = 0;

			if (_SfxChangeSong)
				CMSceneMusicController.PlaySFX(_SfxChangeSong);
			
			CMSceneMusicController.ChangeMusic(_Songs[_SongIndex]);
		}

	}
}
