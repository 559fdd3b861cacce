/*
 * Sends an NPC walking or running toward the left or right world bound, optionally waiting until
 * the player is near in x before starting. OnEnter stops the agent, sets the run flag and idles;
 * the first update that passes the start check picks a walk animation and issues WalkTo once.
 * After that it can switch the NPC to the Wander state once it passes a set x position.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI
{
    public class CMStreetAI_WalkInDirection : CMStreetAI_Base
    {
        [Header("Basic Settings")]
        public bool _WalkLeft = true;

        public float _AnimCrossFadeTime = 0.1f;

        [Header("Player")]
        public bool _WaitForPlayer = true;
        /// <summary>
        /// A negative value starts the walk at once, as if _WaitForPlayer were false.
        /// </summary>
        public float _PlayerDistanceToActivate = 15f;

        [Header("Stopping")]
        public bool _ChangeToWanderAfterX;
        /// <summary>
        /// The x at which the NPC switches to Wander; used only when _ChangeToWanderAfterX is set.
        /// </summary>
        public float _StopMovementAtPositionIsX = -150.5f;

        /// <summary>
        /// Keeps WalkTo from being issued again; reset on each entry.
        /// </summary>
        protected bool _HasStartedWalking;

        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;

        public bool _ShouldRun;
        /// <summary>
        /// One entry is chosen at random when walking starts; null or empty keeps the current
        /// animation.
        /// </summary>
        public string[] _CustomWalkAnim;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _HasStartedWalking = false;

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;

            _myNPC.SetIsRunning( _ShouldRun);

            _myNPC._AutoUpdateAnimator = true;

            if (_myAnimator)
            {
                _myAnimator.CrossFade("Idle", _AnimCrossFadeTime);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (_HasStartedWalking)
            {
                if(_ChangeToWanderAfterX)
                {
                    // The test follows the walk direction: walking left switches at or below the x
                    // value, walking right at or above it, so with -150.5 a leftward walker
                    // switches at x=-151.
                    if((_WalkLeft && transform.position.x <= _StopMovementAtPositionIsX) || (!_WalkLeft && transform.position.x >= _StopMovementAtPositionIsX))
                    {
                        _myBrain.ChangeState<CMStreetAI_Wander>();
                    }
                }
            }
            else
            {
                // Only the x distance to the player counts here.
                if(!_WaitForPlayer || _PlayerDistanceToActivate < 0.0f || CMStreetLogic.Get().DistanceXToPlayer(gameObject) < _PlayerDistanceToActivate)
                {
                    _HasStartedWalking = true;

                    if(_myAnimator && _CustomWalkAnim != null && _CustomWalkAnim.Length > 0)
                    {
                        _myAnimator.CrossFade(K.Utils.ArrayRandomElement(_CustomWalkAnim), _AnimCrossFadeTime);
                    }

                    // The destination is the world bound itself, so without the x switch the NPC
                    // walks until it reaches it.
                    Vector3 walkTarget = _WalkLeft ? CMStreetLogic.Get().WorldBoundLeft() : CMStreetLogic.Get().WorldBoundRight();

                    _myNPC.WalkTo(walkTarget, _ShouldRun);
                }
            }
        }

        public override void OnExit()
        {
            _myNPC.StopCurrentMovement();
            base.OnExit();
        }
    }
}
