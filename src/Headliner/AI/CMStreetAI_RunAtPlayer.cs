/*
 * Makes an NPC follow the player while it is within an x range, re-issuing a destination at a
 * fixed interval instead of every frame. When an NPC component is present, movement goes through
 * its WalkTo toward the player's position; otherwise the NavMeshAgent is steered to the player's x
 * plus a per-NPC random offset. OnEnter idles the NPC and zeroes the timer so the first in-range
 * update sets a destination at once.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI
{
    public class CMStreetAI_RunAtPlayer : CMStreetAI_Base
    {
        public float _MaxPlayerOffsetX = 5.0f;

        /// <summary>
        /// Measured only along x; the large default makes the range check rarely apply.
        /// </summary>
        public float _RangeToFollowIn = 999f;

        public bool _ShouldRun;

        public float _UpdateDestinationInterval = 0.1f;

        /// <summary>
        /// Counts down only while the player is in range.
        /// </summary>
        protected float _UpdateDestinationTimer = 0.1f;

        protected float _PlayerOffsetX;

        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();

            // Fixed once per NPC within ±_MaxPlayerOffsetX, so several followers spread out; only
            // the agent-only path uses it.
            _PlayerOffsetX = Random.Range(-_MaxPlayerOffsetX, _MaxPlayerOffsetX);
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;

            _myNPC.SetIsRunning(false);

            _myNPC._AutoUpdateAnimator = true;

            if (_myAnimator)
            {
                _myAnimator.CrossFade("Idle", 0.1f);
            }

            _UpdateDestinationTimer = 0.0f;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            float dist = Mathf.Abs(CMStreetLogic.PlayerGO.transform.position.x - transform.position.x);
            if (dist > _RangeToFollowIn)
            {
                // Out of range, the last destination is kept rather than cleared.
                return;
            }

            _UpdateDestinationTimer -= CMSceneLogic.Get().SceneTimeDelta;
            if(_UpdateDestinationTimer <= 0)
            {
                // With the default 0.1 s interval, the destination is refreshed about ten times a
                // second.
                _UpdateDestinationTimer = _UpdateDestinationInterval;
                SetDestination();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (_myNPC)
            {
                _myNPC.StopCurrentMovement();
            }
            else
            {
                _myNavMeshAgent.ResetPath();
                _myNavMeshAgent.isStopped = true;
            }
        }

        protected void SetDestination()
        {
            if (_myNPC)
            {
                // To use own movement comp.
                _myNPC.WalkTo(CMStreetLogic.PlayerGO.transform.position, _ShouldRun);
            }
            else
            {
                // To use the navmesh agent built-in on this gameobject.
                _myNavMeshAgent.isStopped = false;

                float desX = CMStreetLogic.PlayerGO.transform.position.x + _PlayerOffsetX;
                // Keeps this NPC's own y and z so it follows only in x.
                Vector3 dest = new Vector3(desX, transform.position.y, transform.position.z);
                _myNavMeshAgent.SetDestination(dest);
            }
        }
    }
}
