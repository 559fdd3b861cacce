/*
 * Stops an NPC, waits until the player comes within a randomized distance, then plays the "Puking"
 * animation, shows a VFX on the head during part of it, and returns to the default state when it
 * ends. OnUpdate runs in two phases split by _HasStartedPuking: distance check and crossfade, then
 * animation tracking. The VFX object is created once, on first use, and destroyed in OnExit.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI
{
    public class CMStreetAI_Puke : CMStreetAI_Base
    {
        public float _DistanceToPlayerToStartPuking = 3.0f;

        public GameObject _vfxPukePrefab;
        public float _vfxPukeStarTime = 0.2f;
        /// <summary>
        /// Both times are normalized animation time, so the defaults show the VFX from 20% to 80%
        /// of the clip.
        /// </summary>
        public float _vfxPukeEndtime = 0.8f;
        public Vector3 _vfxPukePosition = new Vector3 (0, 1, 0.5f);
        public Vector3 _vfxPukeRotation = new Vector3 (90, 0, 0);

        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;
        protected GameObject _vfxPuke;
        protected bool _HasStartedPuking;

        /// <summary>
        /// Looked up by the name "Head" and may stay null, in which case the VFX stays where it was
        /// spawned.
        /// </summary>
        protected GameObject _HeadBoneGO;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();

            // Randomized once per NPC by ±25%, so the default 3 becomes 2.25 to 3.75.
            _DistanceToPlayerToStartPuking *= Random.Range(0.75f, 1.25f);
            _HeadBoneGO = K.Unity.GetGameObjectChildRecursive(gameObject, "Head");
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _myNPC.StopCurrentMovement();

            _HasStartedPuking = false;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if(_HasStartedPuking)
            {
                // Reading the animator without a null check is safe only because the flag is set
                // just when an animator exists.
                AnimatorStateInfo curState = _myAnimator.GetCurrentAnimatorStateInfo(0);

                // Nothing happens until layer 0 is actually in "Puking", which may lag the
                // crossfade by a frame or more.
                if(curState.IsName("Puking"))
                {
                    // Enable and disable Vfx.
                    if (_vfxPukePrefab)
                    {
                        if(_vfxPuke == null)
                        {
                            _vfxPuke = Object.Instantiate(_vfxPukePrefab);
                            _vfxPuke.SetActive(false);
                        }

                        // The VFX object is kept alive and only toggled, so entering and leaving
                        // the window does not respawn it.
                        _vfxPuke.SetActive(curState.normalizedTime >= _vfxPukeStarTime && curState.normalizedTime <= _vfxPukeEndtime);
                    }


                    if (_vfxPuke != null && _HeadBoneGO != null)
                    {
                        _vfxPuke.transform.position = _HeadBoneGO.transform.position;
                        _vfxPuke.transform.rotation = _HeadBoneGO.transform.rotation;
                    }

                    // Return to idle.
                    if (curState.normalizedTime >= 1.0f)
                    {
                        // Reaching normalized time 1 means the clip has played through once.
                        _myBrain.ChangeState(null);
                    }
                }
            }
            else
            {
                // Start the puke animation when close enough.
                if(_myAnimator && CMStreetLogic.Get().DistanceToPlayer(gameObject) < _DistanceToPlayerToStartPuking)
                {
                    _myAnimator.CrossFade("Puking", 0.1f);
                    _HasStartedPuking = true;
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if(_myAnimator)
            {
                // Crossfades back to "Idle" even when the state is left before the clip ends.
                _myAnimator.CrossFade("Idle", 0.1f);
            }

            if(_vfxPuke)
            {
                Object.Destroy(_vfxPuke);
                _vfxPuke = null;
            }

            _HasStartedPuking = false;
        }
    }
}
