/*
 * Plays one random clip from _Clips at most once per component, either on game start or when
 * PlaySfx is called. A chance check can skip it. The sound is positional at _SourceGO, or at this
 * transform, when _Is3D is set, and non-positional otherwise, and its volume is set to _Volume
 * afterwards.
 */
using UnityEngine;


namespace Headliner
{
	public class CMSfxPlayer : CMBaseBehaviour
	{
        public bool _PlayOnGameStart = true;
        public AudioClip[] _Clips;
        public float _ChanceToPlay = 1;
        public float _Volume = 1;

        [Header("Properties")]
        public bool _Is3D;
        public GameObject _SourceGO;
        protected bool _HasTriggered = false;


		public override void OnGameStart ()
		{
			base.OnGameStart ();
            if (_PlayOnGameStart)
            {
                PlaySfx();
            }
		}

        public void PlaySfx()
        {
            if (_HasTriggered)
                return;

            // The flag is set before the roll, so a failed chance or a missing clip still uses up
            // the single attempt.
            _HasTriggered = true;

            // A value of 1 or more skips the random roll entirely.
            if (_ChanceToPlay >= 1f || K.Math.Chance(_ChanceToPlay))
            {
                AudioClip theClip = K.Utils.ArrayRandomElement<AudioClip>(_Clips);
                if (theClip)
                {
                    EazyTools.SoundManager.Audio theAud = null;
                    if (_Is3D)
                    {
                        theAud = Audio.CMSceneMusicController.PlaySFX(theClip, _SourceGO ? _SourceGO.transform : transform, false);
                    }
                    else
                    {
                        theAud = Audio.CMSceneMusicController.PlaySFX(theClip);
                    }

                    if (theAud != null)
                    {
                        // PlaySFX returns null when no music controller exists, so this check also
                        // guards that case.
                        theAud.SetVolume(_Volume);
                    }
                }
            }
        }
	}
}
