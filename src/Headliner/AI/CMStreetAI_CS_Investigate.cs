/*
 * Drives an NPC that wanders around a rally point. On entry it halts the NavMeshAgent, applies the
 * NPC's run speeds scaled by the multipliers, silences dialogue, and walks to a random point along
 * X near the rally point. Each update first checks that the agent is usable and counts down an
 * optional time limit. It then either waits a randomized delay after arriving before picking the
 * next point, or keeps the agent heading to the stored destination. The brain returns to its
 * default state when the limit runs out or the agent leaves the NavMesh.
 */
using UnityEngine;
using UnityEngine.AI;
using K;

namespace Headliner.AI
{
    public class CMStreetAI_CS_Investigate : CMStreetAI_Base
    {
        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;
        protected CMStreetCompNPCSpeaker _mySpeaker;
        protected CMStreetCompDialoguer _myDialoguer;
        public bool _DisableInvestiagtion;

        [Header("Movement & Animation")]
        public float _SpeedMul = 1.0f;
        public float _AngularSpeedMul = 1.0f;
        public string[] _AnimNames;
        public float _MoveAroundDelay = 5.0f;
        /// <summary>
        /// Randomized copy of _MoveAroundDelay, chosen on each arrival; it is the wait before the
        /// next point is picked.
        /// </summary>
        protected float _MoveAroundDelayCur = 5.0f;
        /// <summary>
        /// Centre of the wander area; it starts as the spawn position and changes only through
        /// SetInvestigationPoint.
        /// </summary>
        protected Vector3 _RallyPoint;
        protected Vector3 _Destination;
        /// <summary>
        /// Seconds left before the state gives up; any negative value means there is no limit.
        /// </summary>
        protected float _InvestigationTimer = -1.0f;
        /// <summary>
        /// Scene time of the last arrival, or -1 while travelling; OnUpdate treats only positive
        /// values as arrived.
        /// </summary>
        protected float _ReachedDestinationTime = -1.0f;

        public override void OnInitialize()
        {
            base.OnInitialize();
            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
            _mySpeaker = GetComponent<CMStreetCompNPCSpeaker>();
            _myDialoguer = GetComponent<CMStreetCompDialoguer>();
            _RallyPoint = transform.position;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (!IsOnNavMeshCheck())
                return;

            // Clears any arrival left from an earlier visit so the state starts in travel mode.
            _ReachedDestinationTime = -1.0f;
            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;
            _myNavMeshAgent.speed = _myNPC._RunSpeed * _SpeedMul;
            _myNavMeshAgent.angularSpeed = _myNPC._RunAngularSpeed * _AngularSpeedMul;

            if (_myDialoguer)
                _myDialoguer.StopDialogue();
            if (_mySpeaker)
                _mySpeaker.StopLoop();

            SetNewRandomDestination();
        }

        /// <summary>
        /// Takes effect on the next destination pick (the next OnEnter or the end of the current
        /// linger), not on the path in progress. A duration of 0 ends the state on the first
        /// update, because 0 passes the &gt;= 0 check and the decrement leaves it at or below 0.
        /// </summary>
        public void SetInvestigationPoint(Vector3 inPos, float inDuration = -1.0f)
        {
            _RallyPoint = inPos;
            _InvestigationTimer = inDuration;
        }

        /// <summary>
        /// Returns false and sends the brain back to its default state via ChangeState(null) when
        /// the agent is disabled or off the NavMesh. Callers return at once, because agent path
        /// calls need a valid NavMesh.
        /// </summary>
        protected bool IsOnNavMeshCheck()
        {
            if (_myNavMeshAgent.isActiveAndEnabled == false || _myNavMeshAgent.isOnNavMesh == false)
            {
                _myBrain.ChangeState(null);
                return false;
            }
            return true;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsOnNavMeshCheck())
                return;


            if (_InvestigationTimer >= 0.0f)
            {
                // Example: with 3 s set and 0.5 s per tick, the sixth update brings the timer to 0
                // and the state ends.
                _InvestigationTimer -= CMSceneLogic.Get().SceneTimeDelta;
                if (_InvestigationTimer <= 0.0f)
                {
                    _myBrain.ChangeState(null);
                    return;
                }
            }

            if (_ReachedDestinationTime > 0.0f)
            {
                // The NPC lingers at the arrival point until the randomized delay has passed, then
                // wanders on.
                if (CMSceneLogic.Get().SceneTime - _ReachedDestinationTime > _MoveAroundDelayCur)
                {
                    SetNewRandomDestination();
                }
            }
            else if (_myNavMeshAgent.pathPending == false && _myNavMeshAgent.hasPath == true)
            {
                // The path is ready: the NPC runs while 5 or more units remain and walks for the
                // last stretch.
                if (_myNavMeshAgent.remainingDistance < 5.0f)
                    _myNPC.SetIsRunning(false);
                else
                    _myNPC.SetIsRunning(true);

                // Within 0.5 units counts as arrived. The delay becomes 0.75 to 1.25 times
                // _MoveAroundDelay (3.75 to 6.25 s for the default 5), and a random animation from
                // _AnimNames plays.
                if (_myNavMeshAgent.remainingDistance <= 0.5f)
                {
                    _ReachedDestinationTime = CMStreetLogic.Get().SceneTime;
                    _MoveAroundDelayCur = _MoveAroundDelay * UnityEngine.Random.Range(0.75f, 1.25f);

                    if (_myAnimator)
                        _myAnimator.CrossFade(_AnimNames[Random.Range(0, _AnimNames.Length)], 0.1f);
                }

            }
            else
            {
                // There is no path and none is being computed, so the stored destination is
                // requested again.
                _myNavMeshAgent.SetDestination(_Destination);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // Path calls are made only on a valid agent, but chatter is re-enabled whatever state
            // the agent is in.
            if (_myNavMeshAgent.isActiveAndEnabled == true && _myNavMeshAgent.isOnNavMesh == true)
            {
                _myNavMeshAgent.ResetPath();
                _myNavMeshAgent.isStopped = true;
            }

            if (_myDialoguer)
                _myDialoguer._CanChatter = true;
        }

        void SetNewRandomDestination()
        {
            // Marks travel mode so OnUpdate watches the new path instead of the old arrival time.
            _ReachedDestinationTime = -1.0f;

            if (_myAnimator)
                _myAnimator.CrossFade("Idle", 0.0f);
            // The range is read from the config on each pick, with a default of 5.
            var range = Globals.sCfg.GetFloat("STREET.NPCInvestigateRange", 5.0f);
            _myNavMeshAgent.isStopped = false;
            Vector3 dest = _RallyPoint;
            // Only X is randomized, within half the range each way of the rally point (±2.5 for a
            // range of 5). Z is pinned to the NPC's current Z, so it moves only along X, and Y
            // comes from the rally point.
            dest.x += Random.Range((-range / 2.0f), (range / 2.0f));
            dest.z = transform.position.z;
            _Destination = dest;
            _myNavMeshAgent.SetDestination(dest);
            if (_myAnimator)
                _myAnimator.CrossFade("Walk", 0.1f);
        }
    }
}
