/*
 * Runs the pause menu as a single instance that slows time, fades in, waits for input and fades
 * out again. Start rejects a second copy, stores and lowers Time.timeScale, and fills the audio
 * and speech bubble sliders from current settings. Update drives the FadeIn, Hold and FadeOut
 * states on unscaled time, so fading still works while time is slowed. After fading out, the menu
 * tells the scene logic it is resuming and destroys itself; OnDestroy saves the config and
 * restores the time scale.
 */
using K;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Headliner.Audio;

namespace Headliner
{
    public class CMPauseMenu : MonoBehaviour
    {
        /// <summary>
        /// The live menu; the HUD checks this field to know that a pause is showing.
        /// </summary>
        public static CMPauseMenu    sInstance = null;
        public CanvasGroup            _MainPanel;
        public Graphic                _QuitConfirmPanel;
        
        [Header("First Button To Select")]
        public GameObject             _SelectButton;

        public RawImage _ScanlinesImage;
        [Header("Scanlines")]
        public bool _EnableScanlines = true;
        public float _ScanlinesScrollSpeed = 0.1f;

        [Header("AudioControls")]
        public Slider _sldGlobalVolume;
        public Slider _sldMusicVolume;
        public Slider _sldSfxVolume;
        public Slider _sldSpeechBubbleSpeed;

        [Header("Debug")]
        public Text _txtDebugText;

        protected Canvas _myCanvas;
        protected CanvasGroup _myCanvasGroup;
        protected bool _HasStarted = false;

        public bool _SetTimeScaleToZero = true;
        /// <summary>
        /// Time scale saved in Start and restored in OnDestroy.
        /// </summary>
        protected float _TimeScale = 1.0f;
        public float _FadeTime = 1.0f;

        protected enum EState
        {
            FadeIn = 0,
            Hold,
            FadeOut
        }

        /// <summary>
        /// Starts at FadeIn, the first enum value, so the menu fades in without any call.
        /// </summary>
        protected EState _State;
        public virtual void Start()
        {
            // A second menu destroys itself at once and never touches the time scale, so only the
            // first instance restores it.
            if(sInstance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            sInstance = this;

            _myCanvas = GetComponent<Canvas>();
            _myCanvasGroup = GetComponent<CanvasGroup>();


            _QuitConfirmPanel.gameObject.SetActive(false);

            if(_SetTimeScaleToZero)
            {
                _TimeScale = Time.timeScale;
                // Time is slowed to 0.01 rather than stopped; the fades use unscaled time, so they
                // are unaffected.
                Time.timeScale = 0.01f;
            }

            {          
                // The sliders are filled before _HasStarted is set, so UpdateVolumeFromControls
                // ignores any change callbacks these assignments raise.
                _sldGlobalVolume.value = CMSceneMusicController.GetGlobalVolume();
                _sldMusicVolume.value = CMSceneMusicController.GetMusicVolume();
                _sldSfxVolume.value = CMSceneMusicController.GetSfxVolume();
                _sldSpeechBubbleSpeed.value = Globals.sCfg.GetFloat("GAME.SpeechBubbleSpeed", 1.0f);
            }


            // The menu starts transparent, and FadeIn raises the alpha.
            _myCanvasGroup.alpha = 0.0f;
            if(_txtDebugText)
            {
                if (Globals.sCfg.GetBool("DEBUG.HUDShowDebugText", false) == false)
                {
                    _txtDebugText.gameObject.SetActive(false);
                }
                else
                {
                    // The debug text is filled once here, and only when the config flag is on;
                    // otherwise it is hidden.
                    _txtDebugText.text = CMScenarioProgress.Get().Vars.GetVarsStateString();
                }
            }

            var debugScreenButton = Unity.GetGameObjectChildRecursive(gameObject, "btnOpenDebugScreen");
            if (debugScreenButton)
            {
                // The debug screen button shows only when the config enables it.
                debugScreenButton.SetActive(Globals.sCfg.GetBool("DEBUG.EnableDebugScreen", false));
            }

            _HasStarted = true;
        }

        public void Update()
        {
            if(_State == EState.FadeIn)
            {
                // Alpha grows by 1/_FadeTime per real second. With _FadeTime 1 at 60 fps, it gains
                // about 0.017 a frame and is full after about 1 s.
                _myCanvasGroup.alpha += (Time.unscaledDeltaTime * (1.0f / _FadeTime));
                if(_myCanvasGroup.alpha >= 1.0f)
                {
                    _State = EState.Hold;
                    // Interaction and button focus start only once the menu is fully visible, so
                    // nothing can be clicked during the fade.
                    _myCanvasGroup.interactable = true;
                    _myCanvasGroup.alpha = 1.0f;
					if(_SelectButton)
					{
						EventSystem.current.SetSelectedGameObject(_SelectButton);
					}
                }
            }
            else if(_State == EState.FadeOut)
            {
                // Interaction is cut at once on fade-out, so no button fires while the menu
                // disappears.
                _myCanvasGroup.interactable = false;
                _myCanvasGroup.alpha -= (Time.unscaledDeltaTime * (1.0f / _FadeTime));
                if(_myCanvasGroup.alpha <= 0.0f)
                {
                    if(CMSceneLogic.Get())
                    {
                        // The scene logic is told before destruction; OnDestroy then restores the
                        // time scale and saves the config.
                        CMSceneLogic.Get().OnPauseMenuResuming();
                    }
                    Destroy(gameObject);
                    return;
                }
            }

            if(_State == EState.Hold)
            {

                // Pressing pause again while the menu is held closes it, the same as Resume.
                if (Inputter.GetButtonUp_Pause())
                {
                    _State = EState.FadeOut;
                }
            }

            // Scanlines
            if (_ScanlinesImage)
            {
                _ScanlinesImage.gameObject.SetActive(_EnableScanlines);
                if (_EnableScanlines && _ScanlinesScrollSpeed > 0.0f)
                {
                    _ScanlinesImage.gameObject.SetActive(true);
                    Rect texRect = _ScanlinesImage.uvRect;
                    // The scanline texture moves by scrolling the UV rect's Y by the speed times
                    // the scene logic's engine delta.
                    texRect.y += _ScanlinesScrollSpeed * CMSceneLogic.Get().EngineTimeDelta;
                    _ScanlinesImage.uvRect = texRect;
                }
            }
        }

        public virtual void OnDestroy()
        {
            // The config is saved on every destroy, including that of a rejected duplicate.
            Globals.sCfg.Save();
            // Only the registered instance clears the slot and restores the time scale.
            if (sInstance == this)
            {
                sInstance = null;
                if(_SetTimeScaleToZero)
                {
                    Time.timeScale = _TimeScale;
                }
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

        public void OnChangeSpeechBubbleSpeed()
        {
            // The speed is stored in the config, which is saved when the menu is destroyed.
            Globals.sCfg.SetFloat("GAME.SpeechBubbleSpeed", _sldSpeechBubbleSpeed.value);
        }

        public virtual void OnResumeClick()
        {
            _State = EState.FadeOut;
        }

        public virtual void OnQuitClick()
        {
            // The confirm panel opens over the main panel, which stops taking input, and its first
            // button takes focus for controller navigation.
            _QuitConfirmPanel.gameObject.SetActive(true);
            if (_MainPanel)
            {
                _MainPanel.interactable = false;
            }
            Button btn = _QuitConfirmPanel.gameObject.GetComponentInChildren<Button>();
            if (btn)
            {
                EventSystem.current.SetSelectedGameObject(btn.gameObject);
            }
        }

        public virtual void OnQuitConfirmYesClick()
        {
            CMScenarioInfo.Get().ReturnToMainMenu();
        }

        public virtual void OnQuitConfirmNoClick()
        {
            // Reverses OnQuitClick: the confirm panel hides, the main panel takes input again and
            // focus returns to the first button.
            _QuitConfirmPanel.gameObject.SetActive(false);
            if (_MainPanel)
            {
                _MainPanel.interactable = true;
            }
            if (_SelectButton)
            {
                EventSystem.current.SetSelectedGameObject(_SelectButton);
            }
        }


        public virtual void OpenDebugScreen()
        {
            // The debug screen opens only when the scenario info has a prefab for it.
            if (CMScenarioInfo.Get()._DebugScreenPrefab)
            {
                Instantiate(CMScenarioInfo.Get()._DebugScreenPrefab);
            }
        }

    }
}
