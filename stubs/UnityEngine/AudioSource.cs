// Stand-in for UnityEngine.AudioSource: nothing is heard, but a played clip runs for its length (in
// scaled time, faster or slower by pitch): isPlaying is true until then (always, when looping), and
// while the source is enabled on an active object. PlayOneShot counts as playing for its clip's length.
// A source with playOnAwake and a clip starts when enabled.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool _Playing;
		[NonSerialized] bool _Paused;
		[NonSerialized] float _Start;
		[NonSerialized] float _PausedAt;
		[NonSerialized] float _OneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		float Length { get { return clip == null ? 0f : clip.length; } }
		float Elapsed { get { return (_Paused ? _PausedAt : Time.time - _Start) * Math.Abs(pitch); } }

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled || _Paused) return false;
				if (Time.time < _OneShotEnd) return true;
				return _Playing && clip != null && (loop || Elapsed < Length);
			}
		}
		/// <summary>The play position in seconds.</summary>
		public float time
		{
			get { float l = Length; if (!_Playing || l <= 0f) return 0f; float e = Elapsed; return loop ? e % l : Math.Min(e, l); }
			set { float p = Math.Abs(pitch) > 0f ? value / Math.Abs(pitch) : 0f; _Start = Time.time - p; _PausedAt = p; }
		}

		public void Play() { _Playing = true; _Paused = false; _Start = Time.time; }
		public void Stop() { _Playing = false; _Paused = false; _OneShotEnd = float.NegativeInfinity; }
		public void Pause() { if (!_Playing || _Paused) return; _PausedAt = Time.time - _Start; _Paused = true; }
		public void UnPause() { if (!_Paused) return; _Start = Time.time - _PausedAt; _Paused = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			float pitchAbs = Math.Max(Math.Abs(pitch), 1e-6f);
			_OneShotEnd = Math.Max(_OneShotEnd, Time.time + clip.length / pitchAbs);
		}

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}
}
