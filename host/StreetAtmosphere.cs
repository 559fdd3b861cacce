// The street's music and ambiance (a playlist of two tracks after a short delay, the street's loop), the
// fountain's own looping source that follows the ambiance and global volumes, and the street's lights
// rig whose brightness follows the config.
using Headliner;
using Headliner.Audio;
using K;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void StreetAtmosphere()
		{
			Add<CMSceneMusicController>(Obj("SceneMusic"), m =>
			{
				m._MusicStartDelay = 2f;
				m._MusicClips.Add(AudioClip.Create("StreetThemeA", 12 * 44100, 2, 44100, false));
				m._MusicClips.Add(AudioClip.Create("StreetThemeB", 12 * 44100, 2, 44100, false));
				m._AmbianceClips.Add(AudioClip.Create("StreetAmbiance", 20 * 44100, 2, 44100, false));
				m._DebugLog = true;
			});

			GameObject fountain = At(Obj("Fountain"), 5f, 0f, 3f);
			Add<AudioSource>(fountain, a => { a.clip = AudioClip.Create("FountainLoop", 5 * 44100, 1, 44100, false); a.loop = true; a.volume = 0.5f; });
			Add<CMAudioSourceController>(fountain)._AudioType = CMAudioSourceController.EAudioType.Ambiance;

			GameObject lights = Obj("StreetLights");
			foreach (string name in new[] { "Sun", "Sky", "Fill", "Rim", "LampLeft", "LampRight" }) Add<Light>(Obj(name, lights));
			Add<KBrightnessController>(lights);
		}
	}
}
