// Stand-in for EazyTools.SoundManager.Audio: one sound the SoundManager plays through an AudioSource
// on a GameObject of its own; it fades in over fadeInSeconds from Play and out over fadeOutSeconds from
// Stop, and follows its source transform (stopping when that is destroyed).
using UnityEngine;

namespace EazyTools.SoundManager
{
	public class Audio
	{
		internal enum Kind { Music, Sound, UISound }

		internal int _Id;
		internal Kind _Kind;
		internal AudioClip _Clip;
		internal Transform _Source;
		internal bool _Followed;
		internal float _Volume;
		internal float _Start;
		internal float _StopStart = -1f;
		internal bool _Done;
		internal int _Scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().handle;

		internal Audio(int id, Kind kind, AudioClip clip, float volume, bool loop, Transform source, GameObject holder)
		{
			_Id = id; _Kind = kind; _Clip = clip; _Volume = volume; _Source = source; _Followed = source != null;
			GameObject go = new GameObject("Audio " + (clip == null ? "" : clip.name));
			go.transform.SetParent(holder.transform, false);
			audioSource = go.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.clip = clip;
			audioSource.loop = loop;
			audioSource.spatialBlend = source != null ? 1f : 0f;
			_Start = Time.time;
			audioSource.Play();
			Tick();
		}

		public AudioSource audioSource { get; private set; }
		public float fadeInSeconds { get; set; }
		public float fadeOutSeconds { get; set; }
		/// <summary>True while the source plays (through a fade-out too).</summary>
		public bool playing { get { return !_Done && audioSource != null && audioSource.isPlaying; } }

		public void Stop() { if (_StopStart < 0f) _StopStart = Time.time; Tick(); }
		public void SetVolume(float volume) { _Volume = volume; Tick(); }
		public void SetPitch(float pitch) { if (audioSource != null) audioSource.pitch = pitch; }
		public void Set3DMinDistance(float minDistance) { if (audioSource != null) audioSource.minDistance = minDistance; }
		public void Set3DMaxDistance(float maxDistance) { if (audioSource != null) audioSource.maxDistance = maxDistance; }

		/// <summary>One frame: place, fade and set the volume; done once stopped or over.</summary>
		internal void Tick()
		{
			if (_Done) return;
			if (audioSource == null) { _Done = true; return; }
			if (_Source != null) audioSource.transform.position = _Source.position;
			float t = Time.time, fade = fadeInSeconds > 0f ? Mathf.Clamp01((t - _Start) / fadeInSeconds) : 1f;
			if (_StopStart >= 0f)
			{
				float left = fadeOutSeconds > 0f ? 1f - (t - _StopStart) / fadeOutSeconds : 0f;
				if (left <= 0f) { Finish(); return; }
				fade = Mathf.Min(fade, left);
			}
			audioSource.volume = _Volume * fade * SoundManager.globalVolume * SoundManager.KindVolume(_Kind);
			if (!audioSource.isPlaying) Finish();
		}
		internal void Finish()
		{
			if (_Done) return;
			_Done = true;
			if (audioSource != null) { audioSource.Stop(); Object.Destroy(audioSource.gameObject); }
		}
	}
}
