/*
 * Fades a CanvasGroup in when the player enters this trigger, or at game start when
 * _StartActivated is set, and can fade it out on exit. The triggers only set a signed fade speed.
 * OnGameUpdate moves the alpha by that speed per second of scene time and zeroes the speed once
 * the alpha reaches 0 or the alpha the canvas was authored with.
 */
using UnityEngine;
using K;


namespace Headliner
{
    public class CMStreetUICanvasVolume : CMBaseBehaviour
    {
        // Activation Flags
        protected bool              _HasActivated;
        protected bool              _HasDeactivated;
        public bool                 _StartActivated;

        [Header("Canvas Settings")]
        public CanvasGroup          _Canvas;
        public bool                 _ActivateOnlyOnce       = true;
        public bool                 _HideAfterExit          = true;

        // Fading
        public float                _FadeSpeed              = 1.0f;
        protected float             _CurrentFadeSpeed;
        protected float             _AlphaMax               = 1.0f;

        public override void Awake()
        {
            base.Awake();

            // Mark as not active
            if (_Canvas)
            {
                // The authored alpha becomes the fade-in target, then the canvas is hidden; an
                // authored alpha of 0.8 with _FadeSpeed 2 is fully shown 0.4 s after activation.
                _AlphaMax           = _Canvas.alpha;
                _Canvas.alpha       = 0.0f;
            }
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            // Have we already activated before the trigger is spawned?
            if (_StartActivated)
            {
                // Setting the flag here also makes a once-only volume ignore later player entries.
                _HasActivated       = true;
                _CurrentFadeSpeed   = _FadeSpeed;
            }
        }

        public override void OnGameTriggerEnter(Collider inCol)
        {
            if (_HasActivated && _ActivateOnlyOnce)
                return;

            if (inCol.gameObject.tag == "Player")
            {
                _HasActivated       = true;
                _CurrentFadeSpeed   = _FadeSpeed;
            }
        }

        public override void OnGameUpdate()
        {
            // Fade
            if (_Canvas && (_CurrentFadeSpeed != 0.0f))
            {
                _Canvas.alpha += CMSceneLogic.Get().SceneTimeDelta * _CurrentFadeSpeed;
                // Clamping by the sign of the speed stops the fade exactly at its target and
                // leaves the canvas idle until a trigger sets a speed again.
                if ((_CurrentFadeSpeed > 0.0f) && (_Canvas.alpha >= _AlphaMax))
                {
                    _Canvas.alpha       = _AlphaMax;
                    _CurrentFadeSpeed   = 0.0f;
                }
                else if ((_CurrentFadeSpeed < 0.0f) && (_Canvas.alpha <= 0.0f))
                {
                    _Canvas.alpha       = 0.0f;
                    _CurrentFadeSpeed   = 0.0f;
                }
            }
        }

        public override void OnGameTriggerExit(Collider inCol)
        {
            if (_HasDeactivated && _ActivateOnlyOnce)
                return;

            if (inCol.gameObject.tag == "Player")
            {
                _HasDeactivated = true;

                if (_HideAfterExit)
                {
                    _CurrentFadeSpeed   = -1.0f * _FadeSpeed;
                }
            }
        }
    }
}
