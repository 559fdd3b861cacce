/*
 * Connects three volume sliders to the music controller. Start fills them from the current volumes
 * and then adds listeners, so every later slider change pushes all three values back. The config
 * is saved when the settings are closed and, if _SaveConfigOnDestroy is on, when this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Headliner.Audio;

namespace Headliner.UI
{

    public class CAudioSettingsUIMisterManagerMan : MonoBehaviour
    {
        [Header("Audio Stuff")]
        public Slider _sldGlobalVolume;
        public Slider _sldMusicVolume;
        public Slider _sldSfxVolume;

        public bool _SaveConfigOnDestroy = true;

        protected bool _HasStarted = false;

        private void Start()
        {
            {
                _sldGlobalVolume.value = CMSceneMusicController.GetGlobalVolume();
                _sldMusicVolume.value = CMSceneMusicController.GetMusicVolume();
                _sldSfxVolume.value = CMSceneMusicController.GetSfxVolume();
            }
            // The listeners are added after the values are set, so the initial fill does not write
            // back.
            _sldGlobalVolume.onValueChanged.AddListener((float a) => { UpdateVolumeFromControls(); });
            _sldMusicVolume.onValueChanged.AddListener((float a) => { UpdateVolumeFromControls(); });
            _sldSfxVolume.onValueChanged.AddListener((float a) => { UpdateVolumeFromControls(); });
            _HasStarted = true;
        }

        public void OnDestroy()
        {
            if (_SaveConfigOnDestroy)
            {
                Globals.sCfg.Save();
            }
        }

        public void UpdateVolumeFromControls()
        {
            // Ignores calls made before Start has filled the sliders.
            if (_HasStarted == false) return;

            CMSceneMusicController.SetGlobalVolume(_sldGlobalVolume.value, false);
            CMSceneMusicController.SetMusicVolume(_sldMusicVolume.value, false);
            CMSceneMusicController.SetSfxVolume(_sldSfxVolume.value, false);
        }

        public void OnSettingsClosed()
        {
            Globals.sCfg.Save();
        }
    }
}
