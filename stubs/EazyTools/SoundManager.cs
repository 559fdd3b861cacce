// Stand-in for EazyTools.SoundManager: plays music, sounds and UI sounds through AudioSources on
// GameObjects of its own (under one "SoundManager" object kept across loads), each frame applying
// fades and the global and per-kind volumes, and forgetting what has finished. One music plays at a
// time: new music fades the old out. A scene load stops every sound started before it. Ids count up from 1.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EazyTools.SoundManager
{
	public static class SoundManager
	{
		static GameObject sHolder;
		static int sNextId;
		static Dictionary<int, Audio> sAudio = new Dictionary<int, Audio>();

		public static float globalVolume { get; set; } = 1f;
		public static float globalMusicVolume { get; set; } = 1f;
		public static float globalSoundsVolume { get; set; } = 1f;
		public static float globalUISoundsVolume { get; set; } = 1f;

		internal static float KindVolume(Audio.Kind kind) { return kind == Audio.Kind.Music ? globalMusicVolume : kind == Audio.Kind.Sound ? globalSoundsVolume : globalUISoundsVolume; }

		public static int PlayMusic(AudioClip clip, float volume)
		{
			foreach (Audio a in sAudio.Values.Where(a => a._Kind == Audio.Kind.Music).ToArray()) a.Stop();
			return Play(Audio.Kind.Music, clip, volume, false, null);
		}
		public static int PlaySound(AudioClip clip, float volume, bool loop, Transform sourceTransform) { return Play(Audio.Kind.Sound, clip, volume, loop, sourceTransform); }
		public static int PlayUISound(AudioClip clip, float volume) { return Play(Audio.Kind.UISound, clip, volume, false, null); }

		public static Audio GetAudio(int audioID) { return sAudio.TryGetValue(audioID, out Audio a) ? a : null; }
		public static Audio GetSoundAudio(int audioID) { Audio a = GetAudio(audioID); return a != null && a._Kind == Audio.Kind.Sound ? a : null; }
		/// <summary>Every sound fades out over its fadeOutSeconds.</summary>
		public static void StopAll() { foreach (Audio a in sAudio.Values.ToArray()) a.Stop(); }

		static int Play(Audio.Kind kind, AudioClip clip, float volume, bool loop, Transform source)
		{
			if (sHolder == null)
			{
				sHolder = new GameObject("SoundManager");
				Object.DontDestroyOnLoad(sHolder);
				if (sNextId == 0) { Engine.BeforeCoroutines += Tick; SceneManager.sceneLoaded += (s, m) => Clear(s.handle); }
			}
			int id = ++sNextId;
			sAudio[id] = new Audio(id, kind, clip, volume, loop, source, sHolder);
			return id;
		}
		static void Tick()
		{
			foreach (Audio a in sAudio.Values.ToArray())
			{
				if (a._Followed && a._Source == null) a.Stop();
				a.Tick();
				if (a._Done) sAudio.Remove(a._Id);
			}
		}
		static void Clear(int scene)
		{
			foreach (Audio a in sAudio.Values.Where(a => a._Scene != scene).ToArray()) { a.Finish(); sAudio.Remove(a._Id); }
		}
	}
}
