/*
 * Acts as the scene's single sound hub on top of the EazyTools SoundManager. Awake registers one
 * instance in sInstance and applies the stored volumes, and any later duplicate destroys itself.
 * The static methods forward to that instance and do nothing when there is none. Music is polled
 * in OnGameUpdate: while _ShouldPlayNextMusic is set, no track is playing and _MusicStartDelay has
 * passed since OnGameStart, it starts a clip from _MusicClips. Ambiance is a set of looping sounds
 * whose handles live in _AmbianceAudio. Volume setters write "AUDIO.*" keys in Globals.sCfg, and
 * LoadVolumeFromConfig and OnGameStart read them back.
 */
using System.Collections.Generic;
using UnityEngine;
using EazyTools.SoundManager;


namespace Headliner.Audio
{
    public class CMSceneMusicController : CMBaseBehaviour 
    {
        /// <summary>
        /// Set in Awake and cleared in OnGameDestroy, but only when the object being destroyed is
        /// the registered instance.
        /// </summary>
        protected static CMSceneMusicController sInstance = null;

        [Header("Music")]
        public bool _PlayMusic = true;
        /// <summary>
        /// Gate for the auto-advance poll in OnGameUpdate. InternalPlayNextMusic sets it, and
        /// InternalStopAll and InternalStopMusic clear it.
        /// </summary>
        protected bool _ShouldPlayNextMusic = true;
        public float _MusicFadeDuration = 1;
        public bool _MusicShuffle = true;
        public float _MusicVolume = 1;
        public List<AudioClip> _MusicClips = new List<AudioClip>();
        /// <summary>
        /// Handle for the current track, or null when no track has been started or the last one was
        /// cleared.
        /// </summary>
        public EazyTools.SoundManager.Audio _MusicAudio = null;
        public float _MusicStartDelay = 0.0f;
        /// <summary>
        /// Scene time captured at OnGameStart; _MusicStartDelay is measured from this value.
        /// </summary>
        protected float _StartTime;

        [Header("Ambiance")]
        public bool _PlayAmbiance = true;
        public float _AmbianceFadeDuration = 1;
        public float _AmbianceVolume = 1;
        public List<AudioClip> _AmbianceClips = new List<AudioClip>();
        /// <summary>
        /// Handles of the running ambiance loops; _AmbianceClips is the list that
        /// InternalPlayAmbiance replays.
        /// </summary>
        protected List<EazyTools.SoundManager.Audio> _AmbianceAudio = new List<EazyTools.SoundManager.Audio>();

        [Header("SFX")]
        public float _SfxVolume = 1;
        /// <summary>
        /// Applied to every sound started by PlaySFX, together with linear rolloff between these
        /// two distances.
        /// </summary>
        public float _SfxDefaultDistanceMin;
        public float _SfxDefaultDistanceMax = 30;
	
        public bool _DebugLog;


        public override void Awake()
        {
            base.Awake();

            // The return stops the duplicate from overwriting sInstance or reloading volumes
            // before it is destroyed.
            if (sInstance != null)
            {
                DestroyImmediate(gameObject);
                LogError("Dupliace Music Controller created.");
                return;
            }
            sInstance = this;

            LoadVolumeFromConfig();
        }

        public override void OnGameDestroy()
        {
            // StopAll goes through SoundManager.StopAll, so it silences every SoundManager sound,
            // not only music and ambiance.
            StopAll();

            if (sInstance == this)
            {
                sInstance = null;
            }

            base.OnGameDestroy();
        }

        public void MsgSceneFadingOut (float inDelay)
        {
            StopAll();
        }

		public static CMSceneMusicController Get ()
		{
			return sInstance;
		}

		public override void OnGameStart ()
		{
			base.OnGameStart ();

            // Ambiance volume is kept on the instance, not on SoundManager, so it is read here
            // instead of in LoadVolumeFromConfig, with the current field as the default.
            _AmbianceVolume = Globals.sCfg.GetFloat("AUDIO.AmbianceVolume", _AmbianceVolume);

            // Skipped when ambiance is already running, for example after an AddAmbiance call made
            // before game start.
            if (_PlayAmbiance &&
                _AmbianceAudio.Count == 0)
            {
                PlayAmbiance();
            }

            _StartTime = CMSceneLogic.Get().SceneTime;
		}

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
          
            // Polls every update. Example: with _StartTime 10 and _MusicStartDelay 2, the first
            // track starts once SceneTime exceeds 12, and each later one starts as soon as the
            // previous stops playing.
            if (_ShouldPlayNextMusic)
            {
                if (_MusicAudio == null ||
                    !_MusicAudio.playing)
                {
                    if ((CMSceneLogic.Get().SceneTime - _StartTime) > _MusicStartDelay)
                    {
                        InternalPlayNextMusic();
                    }
                }
            }
        }

        public static void StopAll()
        {
            if (sInstance)
            {
                sInstance.InternalStopAll();
            }
        }
        public void InternalStopAll()
		{
			// Dropping the handles without stopping them one by one is enough here, because
			// SoundManager.StopAll has already stopped every sound.
			SoundManager.StopAll ();
			_MusicAudio = null;
			_AmbianceAudio.Clear();

            // Auto-advance stays off until PlayNextMusic is called again.
            _ShouldPlayNextMusic = false;
        }


        public static void ChangeMusic(AudioClip inClip)
        {
            if (sInstance)
            {
                sInstance.InternalChangeMusic(inClip);
            }
        }
		public void InternalChangeMusic(AudioClip inClip)
		{
            // ChangeMusic leaves _ShouldPlayNextMusic alone, so if the flag is set, the poll picks
            // a playlist clip once this clip ends.
            if (!_PlayMusic)
            {
                return;
            }

			PlayMusicClip (inClip);
        }

        public static void PlayNextMusic()
        {
            if (sInstance)
            {
                sInstance.InternalPlayNextMusic();
            }
        }
		protected void InternalPlayNextMusic()
		{
			// Set even when music is off or the playlist is empty; in that case the poll re-enters
			// here every update and nothing plays.
			_ShouldPlayNextMusic = true;

            if (_PlayMusic &&
                _MusicClips.Count > 0)
			{
				// Without shuffle the first clip is always chosen. Random.Range with int arguments
				// excludes the upper bound, so a count of 3 gives an index from 0 to 2, and the
				// same track can come up twice in a row.
				AudioClip theClip = _MusicClips [0];
				if (_MusicShuffle) 
				{
					theClip = _MusicClips [UnityEngine.Random.Range (0, _MusicClips.Count)];
				}
				PlayMusicClip (theClip);
			}
        }

        public static void StopMusic()
        {
            if (sInstance)
            {
                sInstance.InternalStopMusic();
            }
        }
        public void InternalStopMusic()
        {
            _ShouldPlayNextMusic = false;

            if (_MusicAudio != null)
            {
                _MusicAudio.Stop();
            }
        }

        public void PlayListPrepend(AudioClip inClip)
        {
            // Clips are inserted one at a time at index 0, so a list [a, b] ends up as b, a,
            // followed by the old entries.
            _MusicClips.Insert(0, inClip);
        }
        public void PlayListPrepend(List<AudioClip> inClips)
        {
            foreach (AudioClip clip in inClips)
            {
                _MusicClips.Insert(0, clip);
            }
        }
        
        public void PlayListAppend(AudioClip inClip)
        {
            _MusicClips.Add(inClip);
        }
        public void PlayListAppend(List<AudioClip> inClips)
        {
            foreach (AudioClip clip in inClips)
            {
                _MusicClips.Add(clip);
            }
        }

        public void PlayListChange(List<AudioClip> inClips)
        {
            // Stores the caller's list reference, so the caller's later edits to that list change
            // the playlist.
            _MusicClips = inClips;
        }
        public void PlayListChange(AudioClip inClip)
        {
            _MusicClips = new List<AudioClip>();
            _MusicClips.Add(inClip);
        }

        protected void PlayMusicClip (AudioClip inClip)
        {
			// A null clip stops and clears the current track; if auto-advance is on, the next poll
			// then starts a playlist clip.
			if (inClip == null) 
			{
				if (_MusicAudio != null) 
				{
					_MusicAudio.Stop ();
					_MusicAudio = null;
				}
				return;
			}

			int theID = SoundManager.PlayMusic (inClip, _MusicVolume);
			_MusicAudio = SoundManager.GetAudio (theID);
			// Fade times are copied onto the new handle here, so later changes to
			// _MusicFadeDuration reach a running track only through
			// InternalSetMusicFadeOutDuration.
			_MusicAudio.fadeOutSeconds = _MusicFadeDuration;
			_MusicAudio.fadeInSeconds = _MusicFadeDuration;
        }
        public static void SetMusicFadeOutDuration(float inT)
        {
            if (sInstance)
            {
                sInstance.InternalSetMusicFadeOutDuration(inT);
            }
        }
        

        /// <summary>
        /// Despite its name, this sets the fade-in duration as well as the fade-out.
        /// </summary>
        protected void InternalSetMusicFadeOutDuration(float inT)
        {
            _MusicFadeDuration = inT;

            if (_MusicAudio != null)
            {
                _MusicAudio.fadeOutSeconds = inT;
                _MusicAudio.fadeInSeconds = inT;
            }
        }

        public static void PlayAmbiance()
        {
            if (sInstance)
            {
                sInstance.InternalPlayAmbiance();
            }
        }
        public void InternalPlayAmbiance ()
        {
            // Existing loops are stopped first, so calling this twice does not layer duplicate
            // ambiance.
            InternalStopAmbiance();

            if (!_PlayAmbiance)
            {
                return;
            }

            if (_AmbianceClips.Count > 0)
            {
                foreach (AudioClip clip in _AmbianceClips)
                {
                    PlayAmbianceClipAdditive(clip);
                }
            }

            DebugLog ("InternalPlayAmbiance");
        }

        public static void ChangeAmbiance(AudioClip inClip)
        {
            if (sInstance)
            {
                sInstance.InternalChangeAmbiance(inClip);
            }
        }
		/// <summary>
		/// Replaces every running loop with one clip. Because PlayAmbianceClipAdditive also appends
		/// the clip to _AmbianceClips, a later PlayAmbiance plays it together with the earlier
		/// clips. A null clip only stops the running loops.
		/// </summary>
		public void InternalChangeAmbiance(AudioClip inClip)
        {
            InternalStopAmbiance();

            if (inClip)
            {
                PlayAmbianceClipAdditive(inClip);
            }
        }

        public static void StopAmbiance()
        {
            if (sInstance)
            {
                sInstance.InternalStopAmbiance();
            }
        }
        public void InternalStopAmbiance()
		{
			foreach (EazyTools.SoundManager.Audio theAud in _AmbianceAudio)
			{
				if (theAud != null)
				{
					theAud.Stop();
				}
			}
			_AmbianceAudio.Clear();
        }


        public static void AddAmbiance(AudioClip inClip)
        {
            if (sInstance)
            {
                sInstance.PlayAmbianceClipAdditive(inClip);
            }
        }

        /// <summary>
        /// Each call starts a new looping, non-positional sound even if that clip is already
        /// playing, while the clip is recorded in _AmbianceClips only once. The volume is taken
        /// when the loop starts, so a later SetAmbianceVolume does not change loops that are
        /// already running.
        /// </summary>
        protected void PlayAmbianceClipAdditive(AudioClip inClip)
        {
            if (inClip == null)
            {
                return;
            }

            int theID = SoundManager.PlaySound(inClip, _AmbianceVolume, true, null);
            EazyTools.SoundManager.Audio theAud = SoundManager.GetAudio(theID);
            theAud.fadeOutSeconds = _AmbianceFadeDuration;
            theAud.fadeInSeconds = _AmbianceFadeDuration;
            _AmbianceAudio.Add(theAud);

            if (!_AmbianceClips.Contains(inClip))
            {
                _AmbianceClips.Add(inClip);
            }

            DebugLog("PlayAmbianceClipAdditive: " + inClip.name);
        }


        public static EazyTools.SoundManager.Audio PlaySFX (AudioClip inClip)
		{
			return PlaySFX (inClip, null);
		}
        /// <summary>
        /// Returns null when there is no instance. Otherwise it plays at _SfxVolume, optionally
        /// following inTransform, and applies the default 3D distances.
        /// </summary>
        public static EazyTools.SoundManager.Audio PlaySFX(AudioClip inClip, Transform inTransform, bool inLoop = false)
        {
            if (sInstance == null) return null;
			int theID = SoundManager.PlaySound(inClip, sInstance._SfxVolume, inLoop, inTransform);
			EazyTools.SoundManager.Audio theAud = SoundManager.GetSoundAudio (theID);
            theAud.Set3DMinDistance(sInstance._SfxDefaultDistanceMin);
            theAud.Set3DMaxDistance(sInstance._SfxDefaultDistanceMax);
            theAud.audioSource.rolloffMode = AudioRolloffMode.Linear;
			if (sInstance) 
			{
                sInstance.DebugLog("PlaySfx: " + inClip.name + " at " + (inTransform == null ? "NULL" : inTransform.position.ToString()) + ", Loop: " + inLoop.ToString());
			}
            return theAud;
        }
		
        /// <summary>
        /// Plays from a new GameObject placed at inPosition. Non-looping sounds get a
        /// KDestroySelfOnAudioSourceEnd component; looping ones get none, so the caller is left to
        /// remove that object. A null clip returns null before any object is created.
        /// </summary>
        public static EazyTools.SoundManager.Audio SpawnSFX (AudioClip inClip, Vector3 inPosition, bool inLoop = false)
		{
            if(inClip == null)
            {
                return null;
            }

			GameObject theAudioGO = new GameObject();
			theAudioGO.name = "SFX_"+ inClip.name;
			theAudioGO.transform.position = inPosition;
			if (!inLoop) 
			{
				theAudioGO.AddComponent<K.KDestroySelfOnAudioSourceEnd>();
			}

			return PlaySFX (inClip, theAudioGO.transform, inLoop);
		}


        /// <summary>
        /// UI sounds go through PlayUISound with no position or distance settings.
        /// </summary>
        public static EazyTools.SoundManager.Audio PlayUISFX(AudioClip inClip)
        {
            if (sInstance == null) return null;
            int theID = SoundManager.PlayUISound(inClip, sInstance._SfxVolume);
			if (sInstance) 
			{
                sInstance.DebugLog("PlayUISFX: " + inClip.name);
			}
            return SoundManager.GetSoundAudio(theID);
        }

        /// <summary>
        /// Applies the value at once and writes the key. Passing false for inSaveConfig, for
        /// example while a slider is being dragged, defers writing the config to disk until a call
        /// that saves.
        /// </summary>
        public static void SetGlobalVolume(float inValue, bool inSaveConfig = true)
        {
            AudioListener.volume = inValue;
            Globals.sCfg.SetFloat("AUDIO.GlobalVolume", inValue);
            if(inSaveConfig)
            {
                Globals.sCfg.Save();
            }
        }

        public static float GetGlobalVolume()
        {
            return AudioListener.volume;
        }

        public static void SetMusicVolume(float inValue, bool inSaveConfig = true)
        {
            SoundManager.globalMusicVolume = inValue;
            Globals.sCfg.SetFloat("AUDIO.MusicVolume", inValue);
            if (inSaveConfig)
            {
                Globals.sCfg.Save();
            }
        }

        public static float GetMusicVolume()
        {
            return SoundManager.globalMusicVolume;
        }

        /// <summary>
        /// Works without an instance, because the config is still written and the next controller's
        /// OnGameStart reads it.
        /// </summary>
        public static void SetAmbianceVolume(float inValue, bool inSaveConfig = true)
        {
            if(sInstance)
            {
                sInstance._AmbianceVolume = inValue;
            }
            Globals.sCfg.SetFloat("AUDIO.AmbianceVolume", inValue);
            if (inSaveConfig)
            {
                Globals.sCfg.Save();
            }
        }

        public static float GetAmbianceVolume()
        {
            // With no instance this returns 1 even when the config holds a different value.
            if (!sInstance)
            {
                return 1f;
            }
            return sInstance._AmbianceVolume;
        }

        /// <summary>
        /// One setting drives both world and UI sound volume, and the getter below reads only the
        /// world value.
        /// </summary>
        public static void SetSfxVolume(float inValue, bool inSaveConfig = true)
        {
            SoundManager.globalSoundsVolume = inValue;
            SoundManager.globalUISoundsVolume = inValue;
            Globals.sCfg.SetFloat("AUDIO.SfxVolume", inValue);
            if (inSaveConfig)
            {
                Globals.sCfg.Save();
            }
        }

        public static float GetSfxVolume()
        {
            return SoundManager.globalSoundsVolume;
        }

        /// <summary>
        /// Both SFX volumes come from the same key; ambiance volume is loaded in OnGameStart
        /// instead.
        /// </summary>
        public static void LoadVolumeFromConfig()
        {
            AudioListener.volume = Globals.sCfg.GetFloat("AUDIO.GlobalVolume", 1);
            SoundManager.globalMusicVolume = Globals.sCfg.GetFloat("AUDIO.MusicVolume", 1);
            SoundManager.globalUISoundsVolume = Globals.sCfg.GetFloat("AUDIO.SfxVolume", 1);
            SoundManager.globalSoundsVolume = Globals.sCfg.GetFloat("AUDIO.SfxVolume", 1);
        }

        protected void DebugLog (string inStr)
		{
			if (!_DebugLog)
			{
				return;
			}

			K.Log.Msg ("MusicController: " + inStr);
		}
	}
}
