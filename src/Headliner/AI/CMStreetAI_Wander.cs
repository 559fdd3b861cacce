/*
 * Keeps an NPC idling and strolling to random x positions around a rally point, choosing a new one
 * each time it arrives and stops. OnEnter puts the rally point at the NPC's current position and
 * stops the agent, so the first destination is chosen by the arrival check in OnUpdate.
 * SetRallyPoint moves the centre and picks a destination at once.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI
{
    public class CMStreetAI_Wander : CMStreetAI_Base
    {
        /// <summary>
        /// Total width of the wander band; the default 50 allows up to 25 either side of the rally
        /// point.
        /// </summary>
        public float _WanderDistance = 50f;

        public float _OnEnterFadeTime = 0.1f;

        protected Vector3 _RallyPoint;

        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;

        /// <summary>
        /// When set, entry crossfades to "DrunkIdle" instead of "Idle".
        /// </summary>
        public bool _IsDrunk;

        public void SetRallyPoint(Vector3 inLoc)
        {
            _RallyPoint = inLoc;
            // Picks a destination straight away instead of waiting for the next arrival check.
            SetNewRandomDestination();
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Replaces any rally point set before entry with where the NPC stands now.
            _RallyPoint = gameObject.transform.position;

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;

            _myNPC.SetIsRunning(false);

            _myNPC._AutoUpdateAnimator = true;

            if (_myAnimator)
            {
                if (_IsDrunk)
                {
                    _myAnimator.CrossFade("DrunkIdle", _OnEnterFadeTime);
                }
                else
                {
                    _myAnimator.CrossFade("Idle", _OnEnterFadeTime);
                }
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // While the NPC's logic sleeps, no new destination is picked, though the agent keeps
            // any current one.
            if (_myNPC.ShouldNPCLogicSleep())
            {
                return;
            }

            if (!_myNavMeshAgent.pathPending)
            {
                if (_myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance)
                {
                    // Pick again only when the agent has no path or has stopped moving within
                    // stopping distance.
                    if (!_myNavMeshAgent.hasPath || _myNavMeshAgent.velocity.sqrMagnitude == 0f)
                    {
                        SetNewRandomDestination();
                    }
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;
        }


        private void SetNewRandomDestination()
        {

            _myNavMeshAgent.isStopped = false;
            float desX = _RallyPoint.x;
            // Example: rally x=10 with the default 50 gives a destination anywhere from x=-15 to
            // x=35.
            desX = Random.Range(desX - _WanderDistance / 2f, desX + _WanderDistance / 2f);
            // y and z come from the NPC's current position, not the rally point, so it wanders
            // only along x.
            Vector3 dest = new Vector3(desX, transform.position.y, transform.position.z);

            _myNavMeshAgent.SetDestination(dest);
        }
    }
}
