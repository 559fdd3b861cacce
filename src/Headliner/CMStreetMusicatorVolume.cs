/*
 * Switches scene music and ambiance while the player is inside a trigger volume. Entering plays
 * _Music, or stops the music when no clip is set, and can stop the ambiance. Leaving restores them
 * through CMSceneMusicController. Entry and exit each keep their own flag, so with
 * _ActivateOnlyOnce set each side acts only on its first player crossing.
 */
using UnityEngine;
using K;
// This namespace
using Headliner.Audio;


namespace Headliner
{
    public class CMStreetMusicatorVolume : CMBaseBehaviour
    {
        // Activation Flags
        protected bool              _HasActivated;
        protected bool              _HasDeactivated;

        public AudioClip            _Music;
        public bool                 _SilenceAmbiance;
        public bool                 _ActivateOnlyOnce       = true;
        public bool                 _RestoreNormalAfterExit = true;

        [Header("Music")]
        public bool                 _ChangeMusic            = true;


        public override void OnGameTriggerEnter(Collider inCol)
        {
            // The flag is set only by a Player-tagged collider, so other colliders never use up
            // the single activation.
            if (_HasActivated && _ActivateOnlyOnce)
                return;

            if (inCol.gameObject.tag == "Player")
            {
                _HasActivated = true;

                // With _ChangeMusic set but no clip assigned, entering the volume silences the
                // music instead of leaving the current track playing.
                if (_ChangeMusic && _Music)
                {
                    CMSceneMusicController.ChangeMusic(_Music);
                }
                else if (_ChangeMusic)
                {
                    CMSceneMusicController.StopMusic();
                }
                if (_SilenceAmbiance)
                {
                    CMSceneMusicController.StopAmbiance();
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

                if (_RestoreNormalAfterExit)
                {
                    if (_ChangeMusic)
                    {
                        // Runs only when _ChangeMusic is set, as entry changes the music only then.
                        CMSceneMusicController.PlayNextMusic();
                    }
                    // Ambiance is restarted only when entry stopped it.
                    if (_SilenceAmbiance)
                    {
                        CMSceneMusicController.PlayAmbiance();
                    }
                }
            }
        }
    }
}
