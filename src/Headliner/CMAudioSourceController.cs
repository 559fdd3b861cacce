/*
 * Keeps a plain AudioSource in step with the game's volume settings. Each update sets its volume
 * to the base volume captured in Awake, times the volume of its category, times the global volume;
 * for example, 0.5 × 0.8 (SFX) × 0.5 gives 0.2. FadeOutAndDestroy switches it into a mode that
 * lowers the volume by SceneTimeDelta each update and destroys the GameObject once the volume
 * reaches zero.
 */
using UnityEngine;
using EazyTools.SoundManager;

namespace Headliner
{
    public class CMAudioSourceController : CMBaseBehaviour
    {
        public enum EAudioType
        {
            SFX,
            Music,
            Ambiance
        }

        public EAudioType _AudioType;

        /// <summary>
        /// Once set, volume scaling stops for good; there is no way back.
        /// </summary>
        protected bool _IsFadingOutAndDestryoing = false;
        private AudioSource _myAudioSource;
        protected float _BaseVolume = 1f;


        public override void Awake()
        {
            base.Awake();

            // Needs an AudioSource on the same GameObject. The volume set on that source at Awake
            // becomes the base that later scaling multiplies.
            _myAudioSource = GetComponent<AudioSource>();
            _BaseVolume = _myAudioSource.volume;
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            if (_myAudioSource)
            {
                if (_IsFadingOutAndDestryoing)
                {
                    // Falls at one unit per second of scene time, so a source at 0.2 is gone after
                    // about 0.2 seconds.
                    _myAudioSource.volume -= CMSceneLogic.Get().SceneTimeDelta;
                    if (_myAudioSource.volume <= 0)
                    {
                        UnityEngine.Object.Destroy(this.gameObject);
                    }
                }
                else
                {
                    float audioMul = 1;
                    switch (_AudioType)
                    {
                        case EAudioType.SFX:
                            audioMul = Audio.CMSceneMusicController.GetSfxVolume();
                            break;
                        case EAudioType.Music:
                            audioMul = Audio.CMSceneMusicController.GetMusicVolume();
                            break;
                        case EAudioType.Ambiance:
                            audioMul = Audio.CMSceneMusicController.GetAmbianceVolume();
                            break;
                    }
                    _myAudioSource.volume = _BaseVolume * audioMul * Audio.CMSceneMusicController.GetGlobalVolume();
                }
            }
        }

        
        public void FadeOutAndDestroy()
        {
            _IsFadingOutAndDestryoing = true;
        }
    }

}
