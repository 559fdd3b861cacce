/*
 * Fades a PostProcessVolume's weight in while the player is inside this trigger and out after they
 * leave, and can fade it out for good and destroy its GameObject. The trigger callbacks only
 * record whether the player is inside and stamp _ChangeTime. OnGameUpdate then moves the weight
 * toward 1 or 0 at _TransitionSpeed per second of scene time and clears _ChangeTime once a limit
 * is reached.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using K;


namespace Headliner
{
    public class CMStreetPostProcessVolume : CMBaseBehaviour
    {
        // Reactivator
        protected bool              _HasPlayer;
        public float                _TransitionSpeed        = 1.0f;
        protected PostProcessVolume _myPostProcessVolume;

        // Disabling
        public bool                 _IsEnabled              = true;
        protected bool              _IsFadingOutAndDestryoing;
        /// <summary>
        /// Only the sign of this value is read: a negative value means the weight has settled and
        /// updates skip the ramp.
        /// </summary>
        protected float             _ChangeTime             = -1.0f;


        // ------------------------------------------
        // Overrides
        // ------------------------------------------
        public override void OnGameStart()
        {
            base.OnGameStart();

            _myPostProcessVolume        = GetComponent<PostProcessVolume>();
            if (_myPostProcessVolume)
            {
                // The volume starts invisible and disabled; the first update enables it when
                // _IsEnabled is set, and the ramp brings it up from zero.
                _myPostProcessVolume.weight = 0.0f;
                _myPostProcessVolume.enabled = false;
            }
        }

        public override void OnGameTriggerEnter(Collider inCol)
        {
            if (inCol.gameObject.tag == "Player")
            {
                _HasPlayer      = true;
                _ChangeTime     = CMSceneLogic.Get().SceneTime;
            }
        }
        public override void OnGameTriggerExit(Collider inCol)
        {
            if (inCol.gameObject.tag == "Player")
            {
                _HasPlayer      = false;
                _ChangeTime     = CMSceneLogic.Get().SceneTime;
            }
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            // Sanity check
            if (!_IsEnabled)
            {
                // While disabled the weight is left as it is, so re-enabling resumes from that
                // weight.
                if (_myPostProcessVolume)
                {
                    _myPostProcessVolume.enabled    = false;
                }
                return;
            }
            else if (_myPostProcessVolume)
            {
                _myPostProcessVolume.enabled    = true;
            }

            // Transition in/out logic
            if (_myPostProcessVolume)
            {
                // Self Destruct
                if (_IsFadingOutAndDestryoing)
                {
                    // Self-destruct ignores _HasPlayer and _ChangeTime; the object is destroyed on
                    // the first update that takes the weight below zero.
                    _myPostProcessVolume.weight -= CMSceneLogic.Get().SceneTimeDelta * _TransitionSpeed;
                    // Destroy us
                    if (_myPostProcessVolume.weight < 0.0f)
                    {
                        _myPostProcessVolume.weight = 0.0f;
                        Destroy(gameObject);
                    }
                }
                else
                {
                    // If we do not need to update, just return
                    if (_ChangeTime < 0.0f)
                        return;

                    // Calculate the weight
                    float lSceneDelta = CMSceneLogic.Get().SceneTimeDelta;
                    // For example, at _TransitionSpeed 1 the weight goes from 0 to full in one
                    // second of scene time after entry; leaving midway reverses the ramp from the
                    // current weight.
                    _myPostProcessVolume.weight += lSceneDelta * _TransitionSpeed * (_HasPlayer ? 1 : -1);

                    // Check max
                    if (_myPostProcessVolume.weight > 1.0f)
                    {
                        _myPostProcessVolume.weight = 1.0f;
                        _ChangeTime = -1.0f;
                    }
                    else if (_myPostProcessVolume.weight < 0.0f)
                    {
                        _myPostProcessVolume.weight = 0.0f;
                        _ChangeTime = -1.0f;
                    }
                }
            }


        }

        /// <summary>
        /// Cause the volume to fade out and then destroy nitself (may not need again)
        /// </summary>
        public void FadeOutAndDestroy()
        {
            _IsFadingOutAndDestryoing = true;
        }

    }
}
