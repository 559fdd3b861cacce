/*
 * Animates a neon sign sprite on each game update. Flicker alternates between a random broken
 * frame and a random base frame at random intervals. Glow pulses the sprite's RGB brightness along
 * a sine wave between _MaxGlow and _MinGlow and keeps the sprite's alpha.
 */
using UnityEngine;
using K;

namespace Headliner
{
    public class CMStreetNeonSignController : CMBaseBehaviour
    {
        [Header("Flicker")]
        public bool                 _EnableFlicker          = true;
        public Sprite[]             _BaseFrames;
        public Sprite[]             _BrokenFrames;
        public float                _BrokenFlickerSpeed     = 1.0f;
        protected bool              _IsBroken               = false;
        protected float             _FlickerTimer           = 0.0f;

        [Header("Glow")]
        public bool                 _EnableGlow             = true;
        public float                _GlowSpeed              = 1.0f;
        public float                _MinGlow                = 0.75f;
        public float                _MaxGlow                = 1.0f;

        private SpriteRenderer      _mySpriteRenderer;

        public override void OnGameStart()
        {
            base.OnGameStart();

            // Sprite
            _mySpriteRenderer = GetComponent<SpriteRenderer>();

            // Randomize the flicker timer so lights aren't in sync
            _FlickerTimer = UnityEngine.Random.Range(0.0f, 1.0f) / _BrokenFlickerSpeed;
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            // Flicker
            if (_EnableFlicker)
            {
                _FlickerTimer -= CMSceneLogic.Get().SceneTimeDelta;
                if (_FlickerTimer <= 0.0f)
                {
                    // Each wait is a random 0..1 divided by _BrokenFlickerSpeed; a speed of 2
                    // gives waits of up to 0.5 s.
                    _FlickerTimer = UnityEngine.Random.Range(0.0f, 1.0f) / _BrokenFlickerSpeed;
                    // The first swap after start shows a broken frame, because _IsBroken begins
                    // false; each later swap flips the state.
                    if (_IsBroken)
                    {
                        _mySpriteRenderer.sprite    = Utils.ArrayRandomElement<Sprite>(_BaseFrames);
                    }
                    else
                    {
                        _mySpriteRenderer.sprite    = Utils.ArrayRandomElement<Sprite>(_BrokenFrames);
                    }
                    _IsBroken = !_IsBroken;
                }
            }

            // Glow
            if (_EnableGlow)
            {
                // The sine is remapped to 0..1 with a period of 2 / _GlowSpeed seconds, so at
                // _GlowSpeed 1 it repeats every 2 s.
                float lGlow = (1.0f + Mathf.Sin(CMSceneLogic.Get().SceneTime * Mathf.PI * _GlowSpeed)) / 2.0f;
                // 0 maps to _MaxGlow and 1 maps to _MinGlow; with the defaults, a mid value of 0.5
                // gives 0.875.
                lGlow = Mathf.Lerp(_MaxGlow, _MinGlow, lGlow);
                
                _mySpriteRenderer.color = new Color(lGlow, lGlow, lGlow, _mySpriteRenderer.color.a);
            }
        }

    }
}
